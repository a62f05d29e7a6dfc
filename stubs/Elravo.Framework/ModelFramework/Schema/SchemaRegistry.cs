// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Elravo.ModelFramework.MetaData;
using Elravo.ModelFramework.SchemaSerialization.Versioning;
using Elravo.Tools.StaticUtils;
using ZalreZo.Manifests;

namespace Elravo.ModelFramework.Schema
{
    /// <summary>Class and interface schemas built from [ClassId]/[InterfaceId]/[PropertyId]; fills the models' schema statics.</summary>
    public class SchemaRegistry
    {
        private const BindingFlags cStaticFields = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly;

        private static readonly SchemaRegistry sInstance = new SchemaRegistry();

        private readonly Dictionary<Type, IClassSchema> mClassSchemas = new Dictionary<Type, IClassSchema>();
        private readonly Dictionary<ushort, IClassSchema> mClassSchemasById = new Dictionary<ushort, IClassSchema>();
        private readonly Dictionary<Tuple<Type, Type>, IInterfaceSchema> mInterfaceSchemas = new Dictionary<Tuple<Type, Type>, IInterfaceSchema>();
        private readonly Dictionary<string, Type> mContractsByName = new Dictionary<string, Type>();
        private readonly object mLock = new object();
        private Type mClassSchemaType = typeof(Wpf.Framework.Schema.ClassSchema);
        private Type mInterfaceSchemaType = typeof(Wpf.Framework.Schema.InterfaceSchema);
        private Type mPropertySchemaType = typeof(Wpf.Framework.Schema.PropertySchema);

        public static SchemaRegistry Instance
        {
            get { return sInstance; }
        }

        /// <summary>Builds the schemas of every [ClassId] class and sets its schema statics.</summary>
        internal void Fill(IEnumerable<Assembly> aAssemblies)
        {
            lock (mLock)
            {
                Type[] vTypes = aAssemblies.SelectMany(GeneralUtils.GetLoadableTypes).ToArray();
                mClassSchemaType = FindSubclass(vTypes, mClassSchemaType);
                mInterfaceSchemaType = FindSubclass(vTypes, mInterfaceSchemaType);
                mPropertySchemaType = FindSubclass(vTypes, mPropertySchemaType);
                foreach (Type vContract in vTypes.Where(aT => aT.IsInterface && aT.IsDefined(typeof(InterfaceIdAttribute), false)))
                {
                    mContractsByName[ContractName(vContract)] = vContract;
                }
                List<IClassSchema> vCreated = new List<IClassSchema>();
                foreach (Type vType in vTypes.Where(aT => aT.IsClass && !aT.ContainsGenericParameters && aT.IsDefined(typeof(ClassIdAttribute), false)))
                {
                    if (mClassSchemas.ContainsKey(vType))
                    {
                        continue;
                    }
                    ushort vId = ((ClassIdAttribute)Attribute.GetCustomAttribute(vType, typeof(ClassIdAttribute))).Id;
                    if (mClassSchemasById.TryGetValue(vId, out IClassSchema vOther))
                    {
                        ApplicationManifest.GetLogger().Warning("Class id {0} of {1} is already used by {2}", vId, vType.FullName, vOther.Type.FullName);
                    }
                    try
                    {
                        vCreated.Add(BuildClassSchema(vType, vId));
                    }
                    catch (Exception vException)
                    {
                        ApplicationManifest.GetLogger().DumpException(vException.InnerException ?? vException, "Schema of {0} could not be built", vType.FullName);
                    }
                }
                MetaModelContainer vMetaModel = new MetaModelContainer(mClassSchemas);
                foreach (Wpf.Framework.Schema.ClassSchema vSchema in vCreated.OfType<Wpf.Framework.Schema.ClassSchema>())
                {
                    vSchema.SetMetaModel(vMetaModel);
                }
            }
        }

        private IClassSchema BuildClassSchema(Type aType, ushort aId)
        {
            FrameworkBootstrap.RunClassConstructor(aType);
            List<IInterfaceSchema> vInterfaceSchemas = new List<IInterfaceSchema>();
            foreach (Type vContract in aType.GetInterfaces().Where(aI => aI.IsDefined(typeof(InterfaceIdAttribute), false)).OrderBy(aI => InterfaceId(aI)))
            {
                IInterfaceSchema vSchema = GetInterfaceSchema(aType, vContract);
                vInterfaceSchemas.Add(vSchema);
                SetStatic(aType, "s" + ContractName(vContract) + "InterfaceSchema", vSchema);
            }
            for (Type vType = aType; vType != null && vType != typeof(object); vType = vType.BaseType)
            {
                foreach (FieldInfo vField in vType.GetFields(cStaticFields).Where(aF => aF.FieldType == typeof(IInterfaceSchema) && aF.Name.StartsWith("s") && aF.Name.EndsWith("InterfaceSchema") && aF.GetValue(null) == null))
                {
                    string vName = vField.Name.Substring(1, vField.Name.Length - "sInterfaceSchema".Length);
                    if (mContractsByName.TryGetValue(vName, out Type vContract))
                    {
                        IInterfaceSchema vSchema = GetInterfaceSchema(aType, vContract);
                        vField.SetValue(null, vSchema);
                        if (!vInterfaceSchemas.Contains(vSchema))
                        {
                            vInterfaceSchemas.Add(vSchema);
                        }
                    }
                }
            }
            VersionAttribute vVersion = (VersionAttribute)Attribute.GetCustomAttribute(aType, typeof(VersionAttribute));
            IPropertySchema[] vProperties = vInterfaceSchemas.SelectMany(aS => aS.Properties).Cast<IPropertySchema>().ToArray();
            IClassSchema vClassSchema = (IClassSchema)Activator.CreateInstance(mClassSchemaType, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                new object[] { aType, vProperties, vInterfaceSchemas.ToArray(), aId, (byte)(vVersion == null ? 1 : vVersion.Version) }, null);
            mClassSchemas[aType] = vClassSchema;
            mClassSchemasById[aId] = vClassSchema;
            SetStatic(aType, "sClassSchema", vClassSchema);
            return vClassSchema;
        }

        /// <summary>Sets the static field on the type; bases without their own class id get it when still unset.</summary>
        private static void SetStatic(Type aType, string aFieldName, object aValue)
        {
            for (Type vType = aType; vType != null && vType != typeof(object); vType = vType.BaseType)
            {
                FieldInfo vField = vType.GetField(aFieldName, cStaticFields);
                if (vField != null && vField.FieldType.IsInstanceOfType(aValue) && !vField.IsInitOnly && (vType == aType || (!vType.IsDefined(typeof(ClassIdAttribute), false) && vField.GetValue(null) == null)))
                {
                    vField.SetValue(null, aValue);
                }
            }
        }

        /// <summary>"DiagramItem" for ICDiagramItem: the name of its XInterfaceSchema member, else the interface name without "IC".</summary>
        private static string ContractName(Type aContract)
        {
            PropertyInfo vSchemaProperty = aContract.GetProperties().FirstOrDefault(aP => aP.PropertyType == typeof(IInterfaceSchema) && aP.Name.EndsWith("InterfaceSchema"));
            if (vSchemaProperty != null)
            {
                return vSchemaProperty.Name.Substring(0, vSchemaProperty.Name.Length - "InterfaceSchema".Length);
            }
            return aContract.Name.StartsWith("IC") ? aContract.Name.Substring(2) : aContract.Name.Substring(1);
        }

        private static ushort InterfaceId(Type aContract)
        {
            return ((InterfaceIdAttribute)Attribute.GetCustomAttribute(aContract, typeof(InterfaceIdAttribute))).Id;
        }

        private static Type FindSubclass(IEnumerable<Type> aTypes, Type aBase)
        {
            return aTypes.FirstOrDefault(aT => aT.IsClass && !aT.IsAbstract && aT.BaseType == aBase) ?? aBase;
        }

        /// <summary>Schema of a contract as aClass implements it (aClass null: the contract alone).</summary>
        internal IInterfaceSchema GetInterfaceSchema(Type aClass, Type aContract)
        {
            Tuple<Type, Type> vKey = Tuple.Create(aClass, aContract);
            lock (mLock)
            {
                if (mInterfaceSchemas.TryGetValue(vKey, out IInterfaceSchema vSchema))
                {
                    return vSchema;
                }
                InterfaceIdAttribute vIdAttribute = (InterfaceIdAttribute)Attribute.GetCustomAttribute(aContract, typeof(InterfaceIdAttribute));
                ushort vInterfaceId = vIdAttribute == null ? (ushort)0 : vIdAttribute.Id;
                ClassIdAttribute vClassId = aClass == null ? null : (ClassIdAttribute)Attribute.GetCustomAttribute(aClass, typeof(ClassIdAttribute));
                List<IPropertySchema> vProperties = new List<IPropertySchema>();
                foreach (PropertyInfo vProperty in aContract.GetProperties().Where(aP => aP.IsDefined(typeof(PropertyIdAttribute), false)))
                {
                    PropertyInfo vClassProperty = aClass?.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(aP => aP.Name == vProperty.Name).OrderBy(aP => Depth(aP.DeclaringType)).LastOrDefault();
                    object[] vArguments = { vClassProperty ?? vProperty, vProperty, vClassId == null ? (ushort)0 : vClassId.Id, vInterfaceId };
                    try
                    {
                        vProperties.Add((IPropertySchema)Activator.CreateInstance(mPropertySchemaType, vArguments));
                    }
                    catch (TargetInvocationException vException)
                    {
                        ApplicationManifest.GetLogger().DumpException(vException.InnerException, "Property schema {0}.{1}", aClass?.Name, vProperty.Name);
                        vProperties.Add(new Wpf.Framework.Schema.PropertySchema((PropertyInfo)vArguments[0], vProperty, (ushort)vArguments[2], vInterfaceId));
                    }
                }
                vSchema = (IInterfaceSchema)Activator.CreateInstance(mInterfaceSchemaType, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                    new object[] { aContract, vProperties.ToArray(), vInterfaceId }, null);
                mInterfaceSchemas[vKey] = vSchema;
                return vSchema;
            }
        }

        private static int Depth(Type aType)
        {
            int vDepth = 0;
            for (Type vType = aType; vType != null; vType = vType.BaseType)
            {
                vDepth++;
            }
            return vDepth;
        }

        /// <summary>Schema of a contract for models whose class does not provide its own.</summary>
        internal IInterfaceSchema GetInterfaceSchema(Type aContract)
        {
            return GetInterfaceSchema(null, aContract);
        }

        internal IClassSchema GetClassSchema(Type aType)
        {
            lock (mLock)
            {
                return mClassSchemas.TryGetValue(aType, out IClassSchema vSchema) ? vSchema : null;
            }
        }

        /// <summary>Descriptor of a class's current shape (properties keyed by SchemaManager.MakePropertyId).</summary>
        public ClassSchemaDescriptor GetClassDescriptor(ushort aClassId, byte aVersion)
        {
            IClassSchema vSchema;
            lock (mLock)
            {
                if (!mClassSchemasById.TryGetValue(aClassId, out vSchema))
                {
                    return null;
                }
            }
            ClassSchemaDescriptor vDescriptor = new ClassSchemaDescriptor(aClassId, aVersion);
            foreach (IPropertySchema vProperty in vSchema.Properties)
            {
                vDescriptor.Properties[SchemaManager.MakePropertyId(vProperty.InterfaceId, (int)vProperty.Id)] = new PropertySchemaDescriptor(vProperty.Id, vProperty.InterfaceId, vProperty.Name, vProperty.PropertyInfo.PropertyType);
            }
            return vDescriptor;
        }
    }
}
