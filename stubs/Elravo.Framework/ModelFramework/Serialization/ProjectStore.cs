// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Elravo.ModelFramework.Serialization.SnapshotSerializer;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace Elravo.ModelFramework.Serialization
{
    /// <summary>
    /// Project files of the replacement: the project root and every model it owns as property bags (type key, version, guid, properties) in one XML file.
    /// Loading upgrades models stored at older versions with the version converters.
    /// </summary>
    public static class ProjectStore
    {
        /// <summary>Property bags of the project tree (root first).</summary>
        public static SerializedModelInformation Write(BaseModel aRoot)
        {
            return PropertyBag.Write(aRoot, true);
        }

        /// <summary>Builds the stored models (running the converters) and returns the root; a project root is chained.</summary>
        public static BaseModel Load(SerializedModelInformation aInformation)
        {
            return PropertyBag.Read(aInformation, ConverterContext.Contexts.Project | ConverterContext.Contexts.Runtime, false, null);
        }

        public static void Save(BaseModel aRoot, string aPath)
        {
            ToXml(Write(aRoot)).Save(aPath);
        }

        public static BaseModel Load(string aPath)
        {
            return Load(FromXml(XDocument.Load(aPath)));
        }

        #region XML form

        public static XDocument ToXml(SerializedModelInformation aInformation)
        {
            XElement vRoot = new XElement("project", new XAttribute("format", aInformation.SaveFileVersion), new XAttribute("root", aInformation.Root));
            foreach (StoredModel vModel in aInformation.Models)
            {
                XElement vElement = new XElement("model", new XAttribute("type", vModel.TypeKey), new XAttribute("version", vModel.Version), new XAttribute("id", vModel.Guid));
                foreach (PropertyWrapper vProperty in vModel.Properties.Properties.Values)
                {
                    XElement vPropertyElement = WriteValue("p", vProperty.Value);
                    vPropertyElement.SetAttributeValue("n", vProperty.Name);
                    if (vModel.SchemaPropertyIds != null && vModel.SchemaPropertyIds.TryGetValue(vProperty.Name, out uint vSchemaId))
                    {
                        vPropertyElement.SetAttributeValue("schema", vSchemaId);
                    }
                    vElement.Add(vPropertyElement);
                }
                vRoot.Add(vElement);
            }
            return new XDocument(vRoot);
        }

        public static SerializedModelInformation FromXml(XDocument aDocument)
        {
            XElement vRoot = aDocument.Root;
            List<StoredModel> vModels = new List<StoredModel>();
            foreach (XElement vElement in vRoot.Elements("model"))
            {
                PropertyContainer vBag = new PropertyContainer();
                Dictionary<string, uint> vSchemaIds = null;
                foreach (XElement vProperty in vElement.Elements("p"))
                {
                    string vName = (string)vProperty.Attribute("n");
                    vBag.Properties[vName] = new PropertyWrapper { Name = vName, Value = ReadValue(vProperty) };
                    if (vProperty.Attribute("schema") != null)
                    {
                        (vSchemaIds = vSchemaIds ?? new Dictionary<string, uint>())[vName] = (uint)vProperty.Attribute("schema");
                    }
                }
                vModels.Add(new StoredModel((string)vElement.Attribute("type"), (int)vElement.Attribute("version"), Guid.Parse((string)vElement.Attribute("id")), vBag) { SchemaPropertyIds = vSchemaIds });
            }
            return new SerializedModelInformation(Guid.Parse((string)vRoot.Attribute("root")), vModels, (int)vRoot.Attribute("format"));
        }

        /// <summary>null: no attribute; ref/list/dict: stored references and collections; plain values: text by type converter, map: a dictionary, else their public fields and settable properties (immutable values: their fields).</summary>
        private static XElement WriteValue(string aTag, object aValue)
        {
            XElement vElement = new XElement(aTag);
            if (aValue == null)
            {
                return vElement;
            }
            if (aValue is ProxyConversionInfo vInfo)
            {
                vElement.SetAttributeValue("k", "ref");
                if (vInfo.ValueType != null)
                {
                    vElement.SetAttributeValue("vt", TypeName(vInfo.ValueType));
                }
                vElement.Add(WriteValue("v", vInfo.ProxyValue));
                return vElement;
            }
            if (aValue is List<ProxyConversionInfo> vList)
            {
                vElement.SetAttributeValue("k", "list");
                vElement.Add(vList.Select(aI => WriteValue("i", aI)));
                return vElement;
            }
            if (aValue is List<ProxyEntry> vEntries)
            {
                vElement.SetAttributeValue("k", "dict");
                vElement.Add(vEntries.Select(aE => new XElement("e", WriteValue("key", aE.Key), WriteValue("val", aE.Value))));
                return vElement;
            }
            Type vType = aValue.GetType();
            vElement.SetAttributeValue("t", TypeName(vType));
            TypeConverter vConverter = TypeDescriptor.GetConverter(vType);
            if (aValue is string || aValue is Type || aValue is Elravo.Tools.StaticUtils.TypeInfo || vType.IsPrimitive || vType.IsEnum || (vConverter.CanConvertTo(typeof(string)) && vConverter.CanConvertFrom(typeof(string)) && vConverter.GetType() != typeof(TypeConverter)))
            {
                vElement.Value = aValue is Type vTypeValue ? TypeName(vTypeValue) : aValue is Elravo.Tools.StaticUtils.TypeInfo vTypeInfo ? TypeName(vTypeInfo.DotNetType) : vConverter.ConvertToInvariantString(aValue);
                return vElement;
            }
            if (aValue is IDictionary vMap)
            {
                vElement.SetAttributeValue("k", "map");
                foreach (DictionaryEntry vEntry in vMap)
                {
                    vElement.Add(new XElement("e", WriteValue("key", vEntry.Key), WriteValue("val", vEntry.Value)));
                }
                return vElement;
            }
            vElement.SetAttributeValue("k", "obj");
            foreach (MemberInfo vMember in Members(vType))
            {
                XElement vMemberElement = WriteValue("m", vMember is FieldInfo vField ? vField.GetValue(aValue) : ((PropertyInfo)vMember).GetValue(aValue));
                vMemberElement.SetAttributeValue("n", vMember.Name);
                vElement.Add(vMemberElement);
            }
            return vElement;
        }

        private static object ReadValue(XElement aElement)
        {
            string vKind = (string)aElement.Attribute("k");
            if (vKind == "ref")
            {
                string vValueType = (string)aElement.Attribute("vt");
                return new ProxyConversionInfo(ReadValue(aElement.Element("v")), vValueType == null ? null : ResolveType(vValueType));
            }
            if (vKind == "list")
            {
                return aElement.Elements("i").Select(aI => ReadValue(aI) as ProxyConversionInfo).ToList();
            }
            if (vKind == "dict")
            {
                return aElement.Elements("e").Select(aE => new ProxyEntry((ProxyConversionInfo)ReadValue(aE.Element("key")), ReadValue(aE.Element("val")) as ProxyConversionInfo)).ToList();
            }
            string vTypeName = (string)aElement.Attribute("t");
            if (vTypeName == null)
            {
                return null;
            }
            Type vType = ResolveType(vTypeName);
            if (vType == null)
            {
                throw new FormatException("Unknown stored type " + vTypeName);
            }
            if (vKind == "map")
            {
                IDictionary vMap = (IDictionary)Activator.CreateInstance(vType, true);
                foreach (XElement vEntry in aElement.Elements("e"))
                {
                    vMap[ReadValue(vEntry.Element("key"))] = ReadValue(vEntry.Element("val"));
                }
                return vMap;
            }
            if (vKind != "obj")
            {
                return typeof(Type).IsAssignableFrom(vType) ? ResolveType(aElement.Value) : vType == typeof(Elravo.Tools.StaticUtils.TypeInfo) ? TypeInfoManager.GetTypeInfo(ResolveType(aElement.Value)) : TypeDescriptor.GetConverter(vType).ConvertFromInvariantString(aElement.Value);
            }
            object vResult = IsImmutable(vType) ? FormatterServices.GetUninitializedObject(vType) : Activator.CreateInstance(vType, true);
            List<MemberInfo> vMembers = Members(vType).ToList();
            foreach (XElement vMemberElement in aElement.Elements("m"))
            {
                MemberInfo vMember = vMembers.FirstOrDefault(aM => aM.Name == (string)vMemberElement.Attribute("n"));
                object vValue = ReadValue(vMemberElement);
                if (vMember is FieldInfo vField)
                {
                    vField.SetValue(vResult, vValue);
                }
                else if (vMember is PropertyInfo vProperty)
                {
                    vProperty.SetValue(vResult, vValue);
                }
            }
            return vResult;
        }

        /// <summary>Public instance fields and public read/write properties; of an immutable value (no parameterless constructor) its instance fields.</summary>
        private static IEnumerable<MemberInfo> Members(Type aType)
        {
            if (IsImmutable(aType))
            {
                return aType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return aType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>()
                .Concat(aType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(aP => aP.CanRead && aP.CanWrite && aP.GetSetMethod() != null && aP.GetIndexParameters().Length == 0));
        }

        private static bool IsImmutable(Type aType)
        {
            return !aType.IsValueType && aType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) == null;
        }

        private static string TypeName(Type aType)
        {
            return aType.FullName + ", " + aType.Assembly.GetName().Name;
        }

        private static Type ResolveType(string aName)
        {
            Type vType = Type.GetType(aName, false);
            if (vType != null)
            {
                return vType;
            }
            string[] vParts = aName.Split(new[] { ", " }, 2, StringSplitOptions.None);
            return AppDomain.CurrentDomain.GetAssemblies().Where(aA => vParts.Length < 2 || aA.GetName().Name == vParts[1]).Select(aA => aA.GetType(vParts[0], false)).FirstOrDefault(aT => aT != null);
        }

        #endregion
    }
}
