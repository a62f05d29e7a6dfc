/*
 * Reflection helpers that resolve type names to Type objects across loaded assemblies, scan
 * assemblies for subclasses, interface implementers or attributed types, and build IL-emitted
 * delegates that construct objects or get and set properties without going through slower
 * reflection invoke calls. Lookups and built delegates are memoised in static dictionaries keyed
 * by type, name or ClassKey, and some misses are cached as null. Assembly scans go through
 * IsValidSearchAssembly, which defers to ApplicationManifest.Instance when one exists. The caches
 * are plain Dictionary objects shared by all callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;

using ZalreZo.Manifests;

//--- Code ---

namespace ZalreZo.StaticUtils
{
	public static class ReflectUtils
	{
		public static MethodInfo FindStaticMethod (Type aType, string aMethodName, Type[] aParameterTypes)
		{
			// Only public static methods match, and the parameter types must match in order; an
			// empty array selects the parameterless overload.
			return aType.GetMethod(aMethodName, BindingFlags.Static|BindingFlags.Public, null, aParameterTypes, null);
		}

		public static void AddReplacements (Type aConstantsClass, Hashtable aReplacements)
		{
			// Defaults: public static literal fields whose values are strings, with no name-prefix
			// filter.
			AddReplacements(aConstantsClass, aReplacements, BindingFlags.Public, new Type[] {typeof(string)}, null);
		}

		/// <summary>
		/// Adds replacements with all fields from the given type.<br/>
		/// When AllowedTypes is not set, then all types are considered as valid. <br/>
		/// Set additionalBindings to include them:<br/>
		///   - NonPublic<br/>
		///   - DeclaredOnly<br/>
		/// </summary>
		public static void AddReplacements (Type aConstantsClass, System.Collections.Hashtable aReplacements, BindingFlags aAdditionalBindings, System.Type[] aValidTypes, string[] aNamePrefixes)
		{
			// Static is always set, so aAdditionalBindings must supply Public or NonPublic, or no
			// fields come back.
			FieldInfo[] fields = aConstantsClass.GetFields(BindingFlags.Static|aAdditionalBindings);
			foreach (FieldInfo fi in fields)
			{
				// IsLiteral keeps only const fields; static readonly fields are skipped.
				if (fi.IsLiteral)
				{
					string fieldname = fi.Name;
					// Check prefixes:
					if (aNamePrefixes != null)
					{
						// With prefixes given, a field is kept if its name starts with any one of
						// them: prefixes {"Col", "Tbl"} keep ColName but drop Name.
						bool foundPrefix = false;
						foreach (string prefix in aNamePrefixes)
						{
							if (fieldname.StartsWith(prefix))
							{
								foundPrefix = true;
								break;
							}
						}
						if (!foundPrefix)
						{
							continue;
						}
					}

					object value = fi.GetValue(null);
					if (aValidTypes != null)
					{
						// Each valid type is tested on its own, and Hashtable.Add throws
						// ArgumentException whenever the field name is already a key, including
						// one added by an earlier call.
						foreach (Type type in aValidTypes)
						{
							if (type.IsInstanceOfType(value))
							{
								// IsInstanceOfType is false for null, so a null constant is
								// dropped in this branch, whereas the unfiltered branch stores it
								// as an empty string.
								string sValue = (value != null) ? value.ToString() : string.Empty;
								aReplacements.Add(fieldname, sValue);
							}
						}
					}
					else
					{
						string sValue = (value != null) ? value.ToString() : string.Empty;
						aReplacements.Add(fieldname, sValue);
					}
				}
			}
		}

		/// <summary>
		/// Returns null instead of throwing for a null assembly or for any exception from GetType,
		/// such as one raised for a malformed name; throwOnError false already turns a plain miss
		/// into null.
		/// </summary>
		public static Type SafeGetType (string aClassName, Assembly aAssembly)
		{
			if (aAssembly == null)
			{
				return null;
			}

			try
			{
				return aAssembly.GetType(aClassName, false);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Shared by every FindType overload and keyed by the exact name passed in; only hits are
		/// stored, so an unknown name is searched again on each call.
		/// </summary>
		private static readonly Dictionary<string, Type> sTypeCache = new Dictionary<string, Type>();

		public static Type FindType (string aClassName, List<Assembly> aAssemlyList)
		{
			return FindType (aClassName, aAssemlyList, true);
		}

		public static Type FindType (string aClassName, List<Assembly> aAssemlyList, bool aUseCache)
		{
			if (string.IsNullOrEmpty(aClassName))
			{
				return null;
			}
			Type type;
			if (aUseCache && sTypeCache.TryGetValue(aClassName, out type))
			{
				return type;
			}

			// A bare name with no dot that is a TypeCode member maps to a System type: "Int32"
			// becomes "System.Int32". DBNull, Empty and Object are excluded and fall through to
			// the assembly search.
			if (aClassName.IndexOf(".") < 0 && Enum.IsDefined(typeof(TypeCode), aClassName))
			{
				TypeCode code = (TypeCode) Enum.Parse(typeof(TypeCode), aClassName);
				switch (code)
				{
				case TypeCode.DBNull:
				case TypeCode.Empty:
				case TypeCode.Object:
					break;
				default:
				{
					string longName = "System." + code;
					type = Type.GetType(longName);
					if (type != null)
					{
						if (aUseCache)
						{
							sTypeCache[aClassName] = type;
						}
						return type;
					}
					break;
				}
				}
			}

			// Assemblies are tried in list order and the first match wins, so the order decides
			// between types that share a name.
			if (aAssemlyList != null)
			{
				foreach (Assembly asm in aAssemlyList)
				{
					type = SafeGetType(aClassName, asm);
					if (type != null)
					{
						if (aUseCache)
						{
							sTypeCache[aClassName] = type;
						}
						return type;
					}
				}
			}

			// Check the entry assembly next.
			Type entryType = SafeGetType(aClassName, Assembly.GetEntryAssembly());
			if (entryType != null)
			{
				if (aUseCache)
				{
					sTypeCache[aClassName] = entryType;
				}
				return entryType;
			}

			// Finally check the calling assembly:
			Type callType = SafeGetType(aClassName, Assembly.GetCallingAssembly());
            // GetCallingAssembly names the assembly that invoked this method; when it is entered
            // through another ReflectUtils overload, that is this library's own assembly.
            if (callType != null)
            {
                if (aUseCache)
                {
                    sTypeCache[aClassName] = callType;
                }
                return callType;
            }
            return null;
        }

		public static Type FindType (string aClassName)
		{
			return FindType(aClassName, true);
		}

		public static Type FindType (string aClassName, bool aUseCache)
		{
			if (string.IsNullOrEmpty(aClassName))
			{
				return null;
			}
			Type type;
			if (aUseCache && sTypeCache.TryGetValue(aClassName, out type))
			{
				return type;
			}

			// Get all assemblies in the current AppDomain:
			List<Assembly> asmList = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			// Reversed, so assemblies are tried starting from the end of the list GetAssemblies
			// returns.
			asmList.Reverse();

			return FindType(aClassName, asmList);
		}

		#region Search within Assemblies
		//--------------------------------------------------------------------

		public static List<Type> FindTypesDerivedFromClass<TSuper>() where TSuper : class
		{
			List<Assembly> asmList = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			List<Type> results = new List<Type>();
			// Every loaded assembly is scanned first. The entry and calling assemblies are added
			// afterwards only if they were not already in that list. GetEntryAssembly can be null,
			// which the per-assembly overload turns into an empty result.
			bool entryFound = false;
			Assembly asmEntry = Assembly.GetEntryAssembly();
			bool callFound = false;
			Assembly asmCall = Assembly.GetCallingAssembly();
			foreach (Assembly asm in asmList)
			{
				if (asm == asmEntry)
				{
					entryFound = true;
				}
				if (asm == asmCall)
				{
					callFound = true;
				}
				results.AddRange(FindTypesDerivedFromClass<TSuper>(asm));
			}
			if (!entryFound)
			{
				results.AddRange(FindTypesDerivedFromClass<TSuper>(asmEntry));
			}
			if (!callFound)
			{
				results.AddRange(FindTypesDerivedFromClass<TSuper>(asmCall));
			}
			return results;
		}

		public static List<Type> FindTypesDerivedFromClass (Type aBaseType)
		{
			List<Assembly> asmList = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			List<Type> results = new List<Type>();
			bool entryFound = false;
			Assembly asmEntry = Assembly.GetEntryAssembly();
			bool callFound = false;
			Assembly asmCall = Assembly.GetCallingAssembly();
			foreach (Assembly asm in asmList)
			{
				if (asm == asmEntry)
				{
					entryFound = true;
				}
				if (asm == asmCall)
				{
					callFound = true;
				}
				results.AddRange(FindTypesDerivedFromClass(aBaseType, asm));
			}
			if (!entryFound)
			{
				results.AddRange(FindTypesDerivedFromClass(aBaseType, asmEntry));
			}
			if (!callFound)
			{
				results.AddRange(FindTypesDerivedFromClass(aBaseType, asmCall));
			}
			return results;
		}

		public static List<Type> FindTypesDerivedFromClass (Type aBaseType, Assembly aAssembly)
		{
			List<Type> types = new List<Type>();
			if (aAssembly == null)
			{
				return types;
			}
			if (!IsValidSearchAssembly(aAssembly))
			{
				return types;
			}
			// A ReflectionTypeLoadException from GetTypes propagates to the caller.
			Type[] aTypes = aAssembly.GetTypes();
			foreach (Type aType in aTypes)
			{
				Type[] interfaces = aType.GetInterfaces();
				// Interfaces are matched by FullName, not by identity, so a same-named interface
				// from another assembly also counts; GetInterfaces includes inherited interfaces.
				if (Array.Exists<Type>(interfaces, delegate (Type aInterface) { return aInterface.FullName == aBaseType.FullName; } ))
				{
					types.Add(aType);
				}
				// The walk starts at the base type, so aBaseType itself is never reported. It
				// stops before object, so typeof(object) matches nothing here. Classes are
				// compared by reference, unlike the interface check.
				Type type = aType.BaseType;
				while (type != null && type != typeof(object))
				{
					if (type == aBaseType)
					{
						types.Add(aType);
						break;
					}
					else if (type.BaseType == null)
					{
						break;
					}
					type = type.BaseType;
				}
			}

			return types;
		}

		public static List<Type> FindTypesDerivedFromClass<TSuper>(Assembly aAssembly) where TSuper : class
		{
			// Same scan as the Type overload, with TSuper fixed at compile time.
			Type superType = typeof(TSuper);

			List<Type> types = new List<Type>();
			if (aAssembly == null)
			{
				return types;
			}
			if (!IsValidSearchAssembly(aAssembly))
			{ 
				return types;
			}
			Type[] aTypes = aAssembly.GetTypes();
			foreach (Type aType in aTypes)
			{
				Type[] interfaces = aType.GetInterfaces();
				if (Array.Exists<Type>(interfaces, delegate(Type type) { return type.FullName == superType.FullName; }))
				{
					types.Add(aType);
				}
				Type type2 = aType.BaseType;
				while (type2 != null && type2 != typeof(object))
				{
					if (type2 == superType)
					{
						types.Add(aType);
						break;
					}
					else if (type2.BaseType == null)
					{
						break;
					}
					type2 = type2.BaseType;
				}
			}
			return types;
		}

		public static List<Type> FindTypesWithAttribute (Type aAttributeType)
		{
			List<Assembly> asmList = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			List<Type> results = new List<Type>();
			bool entryFound = false;
			Assembly asmEntry = Assembly.GetEntryAssembly();
			bool callFound = false;
			Assembly asmCall = Assembly.GetCallingAssembly();
			foreach (Assembly asm in asmList)
			{
				if (asm == asmEntry)
				{
					entryFound = true;
				}
				if (asm == asmCall)
				{
					callFound = true;
				}
				results.AddRange(FindTypesWithAttribute(asm, aAttributeType));
			}
			if (!entryFound)
			{
				results.AddRange(FindTypesWithAttribute(asmEntry, aAttributeType));
			}
			if (!callFound)
			{
				results.AddRange(FindTypesWithAttribute(asmCall, aAttributeType));
			}
			return results;
		}

		public static List<Type> FindTypesWithAttribute (Assembly aAssembly, Type aAttributeType)
		{
			List<Type> types = new List<Type>();
			if (aAssembly == null)
			{
				return types;
			}
			if (!IsValidSearchAssembly(aAssembly))
			{
				return types;
			}

			Type[] aTypes = aAssembly.GetTypes();
			foreach (Type aType in aTypes)
			{
				Type[] interfaces = aType.GetInterfaces();
				// Inherit is false, so only attributes declared directly on the type count; a
				// subclass of an attributed class is listed only if it carries the attribute
				// itself.
				Attribute[] attributes = (Attribute[])(aType.GetCustomAttributes(aAttributeType, false));
				if (attributes.Length > 0)
				{
					types.Add(aType);
				}
			}

			return types;
		}
		#endregion

		#region Static Property Caching
		//--------------------------------------------------------------------

		private static readonly Dictionary<Type, Dictionary<string, PropertyInfo>> SProperties = new Dictionary<Type, Dictionary<string, PropertyInfo>>();
		/// <summary>
		/// Per-type arrays from GetProperties. The cached array itself is handed to every caller,
		/// so writing into it changes what later callers see.
		/// </summary>
		private static readonly Dictionary<Type, PropertyInfo[]> SAllProperties = new Dictionary<Type, PropertyInfo[]>();

		public static PropertyInfo GetProperty (Type aType, string aPropertyName)
		{
			if (aType == null)
			{
				return null;
			}
			if (string.IsNullOrEmpty(aPropertyName))
			{
				return null;
			}

			// Try get cache for type.
			Dictionary<string, PropertyInfo> properties;
			// The inner dictionary also remembers misses: a name with no public instance property
			// is stored as null, so the reflection call runs once per type and name. Lookup is
			// case-sensitive and ignores static properties.
			if (!SProperties.TryGetValue(aType, out properties))
			{
				properties = new Dictionary<string, PropertyInfo>();
				SProperties[aType] = properties;
			}
			PropertyInfo property;
			if (!properties.TryGetValue(aPropertyName, out property))
			{
				property = aType.GetProperty(aPropertyName, BindingFlags.Instance | BindingFlags.Public);
				properties[aPropertyName] = property;
			}
			return property;
		}

		public static PropertyInfo[] GetProperties (Type aType)
		{
			if (aType == null)
			{
				return null;
			}
			PropertyInfo[] properties;
			if (!SAllProperties.TryGetValue(aType, out properties))
			{
				properties = aType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
				SAllProperties[aType] = properties;
			}
			return properties;
		}
		#endregion

		#region Short Type Names
		//--------------------------------------------------------------------

		public static string GetShortTypeName (this Type aType)
		{
			// Types with a specific TypeCode map to its name, so int gives "Int32", and everything
			// else gives FullName, a form FindType accepts back. An enum reports its underlying
			// TypeCode, so an int-backed enum also gives "Int32", and a null Type gives "Empty".
			TypeCode code = Type.GetTypeCode(aType);
			if (code == TypeCode.Object)
			{
				return aType.FullName;
			}
			return code.ToString();
		}

		public static string GetShortTypeName (object aObject)
		{
			// A Type argument is named as itself, not as its runtime reflection class; a null
			// aObject throws NullReferenceException at GetType.
			if (aObject is Type)
			{
				return GetShortTypeName((Type)aObject);
			}
			return GetShortTypeName(aObject.GetType());
		}
		#endregion

		#region Fast Object Creation
		//--------------------------------------------------------------------

		public delegate object CreateObject();
		public delegate object CreateObjectWithParams(params object[] aParameters);

		/// <summary>
		/// Maps each type to its parameterless creator, or to null when the type is abstract, an
		/// interface or has no parameterless constructor, so that verdict is cached as well.
		/// </summary>
		private static readonly Dictionary<Type, CreateObject> sConstructorCache = new Dictionary<Type, CreateObject>();
		/// <summary>
		/// Keyed by ClassKey, the class plus constructor signature; failed lookups are not stored
		/// here.
		/// </summary>
		private static readonly Dictionary<ClassKey, CreateObjectWithParams> sCustomConstructorCache = new Dictionary<ClassKey, CreateObjectWithParams>();

		/// <summary>
		/// Create a new instance of an object using the default constructor.
		/// </summary>
		/// <param name="aType">The class type to instantiate.</param>
		/// <returns>The new object instance.</returns>
		public static object FastCreateObject (Type aType)
		{
			CreateObject CreateObject = GetObjectCreator(aType);
			if (CreateObject != null)
			{
				return CreateObject();
			}
			return null;
		}

		public static CreateObject GetObjectCreator (Type aType)
		{
			CreateObject CreateObject = null;
			if (!sConstructorCache.TryGetValue(aType, out CreateObject))
			{
				if (!aType.IsAbstract && !aType.IsInterface)
				{
					// NonPublic is included, so private and protected parameterless constructors
					// are used too.
					ConstructorInfo constructor = aType.GetConstructor(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					if (constructor != null)
					{
						// The dynamic method is owned by aType, which lets its IL reach that
						// type's non-public constructors; the body is just newobj on the
						// constructor, then ret.
						DynamicMethod dynamicMethod = new DynamicMethod("_NFOC_" + aType.FullName, aType, null, aType);
						ILGenerator gen = dynamicMethod.GetILGenerator();
						gen.Emit(OpCodes.Newobj, constructor);
						gen.Emit(OpCodes.Ret);
						CreateObject = dynamicMethod.CreateDelegate(typeof(CreateObject)) as CreateObject;
					}
				}
				// Stored even when null, so a type without a usable parameterless constructor is
				// examined only once.
				sConstructorCache[aType] = CreateObject;
			}
			return CreateObject;
		}

		/// <summary>
		/// Create a new instance of an object using the default constructor.
		/// </summary>
		/// <typeparam name="TClass">The class type to instanciate.</typeparam>
		/// <returns>The new object instance.</returns>
		public static TClass FastCreateObject<TClass> () where TClass : class
		{
			// The as-cast yields null both when no creator exists and when the result is not a
			// TClass.
			return FastCreateObject(typeof(TClass)) as TClass;
		}

		/// <summary>
		/// Create a new instance of an object using the default constructor.
		/// </summary>
		/// <param name="aFullTypeName">The class type (with namespace) to instanciate.</param>
		/// <returns>The new object instance.</returns>
		public static object FastCreateObject (string aFullTypeName)
		{
			// Unlike the Type overload, an unresolvable name throws MissingMethodException; a
			// resolvable type without a usable constructor still returns null.
			Type aType = FindType(aFullTypeName);
			if (aType != null)
			{
				return FastCreateObject(aType);
			}
			throw new MissingMethodException(aFullTypeName, ".ctor");
		}

		/// <summary>
		/// Create a new instance of an object using invoking the constructor that matches the parameter types and passes the parameter values.
		/// If the parameter types are known a-priori the delegate instance to create instances may be cached, or even better,
		/// the method info MUST be cached to use the alternative faster method.
		/// </summary>
		/// <param name="aClassType">The class type to instanciate.</param>
		/// <param name="aParameterTypes">The parameter types to determine the specific constructor matching the parameters.</param>
		/// <param name="aParameters">The parameter values to pass to the constructor.</param>
		/// <returns>The new object instance.</returns>
		public static object FastCreateObject (Type aClassType, Type[] aParameterTypes, params object[] aParameters)
		{
			//Call the constructor taking the class type and parameter types combination as a key
			ClassKey key = new ClassKey(aClassType, aParameterTypes);
			return FastCreateObject(key, aParameters);
		}

		public static object FastCreateObject (ClassKey aKey, params object[] aParameters)
		{
			CreateObjectWithParams CreateObject = GetObjectCreator(aKey);
			if (CreateObject != null)
			{
				return CreateObject(aParameters);
			}
			return null;
		}

		public static CreateObjectWithParams GetObjectCreator (ClassKey aKey)
		{
			// Abstract types and interfaces are rejected before the cache is consulted, so they
			// never get an entry.
			if (aKey.mClassType.IsAbstract || aKey.mClassType.IsInterface) return null;
			CreateObjectWithParams CreateObject;
			if (!sCustomConstructorCache.TryGetValue(aKey, out CreateObject))
			{
				Type clazz = aKey.mClassType;
				Type[] parameterTypes = aKey.mParameterTypes;

				// A constructor with no match for aParameterTypes returns null without caching, so
				// it is looked up again on the next call.
				ConstructorInfo constructor =
					clazz.GetConstructor(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null,
										 parameterTypes, null);
				if (constructor == null)
				{
					return null;
				}

				// The generated method takes a single object[] and is owned by the class, so
				// non-public constructors are reachable; its name reuses the ClassKey text.
				DynamicMethod gen = new DynamicMethod("_NFOC_" + aKey.ToString(), clazz, new Type[] {typeof(object[])}, clazz);

				ILGenerator il = gen.GetILGenerator();
				ParameterInfo[] paramsInfo = constructor.GetParameters();
				// For each constructor parameter i the IL pushes args[i], then unboxes it for
				// value types or casts it for reference types. For a (string, int) constructor
				// that is ldarg.0, ldc.i4.0, ldelem.ref, castclass string; ldarg.0, ldc.i4.1,
				// ldelem.ref, unbox.any int; newobj. The argument array must hold the values in
				// parameter order; too few elements, a wrong type or null for a value type throw
				// when the delegate is called.
				for (int i = 0; i < paramsInfo.Length; i++)
				{
					il.Emit(OpCodes.Ldarg_0);
					// Indices 0 to 8 use the short ldc.i4.N opcodes; from 9 on, the general ldc.i4
					// with an operand is emitted.
					switch (i)
					{
					case 0:
						il.Emit(OpCodes.Ldc_I4_0);
						break;
					case 1:
						il.Emit(OpCodes.Ldc_I4_1);
						break;
					case 2:
						il.Emit(OpCodes.Ldc_I4_2);
						break;
					case 3:
						il.Emit(OpCodes.Ldc_I4_3);
						break;
					case 4:
						il.Emit(OpCodes.Ldc_I4_4);
						break;
					case 5:
						il.Emit(OpCodes.Ldc_I4_5);
						break;
					case 6:
						il.Emit(OpCodes.Ldc_I4_6);
						break;
					case 7:
						il.Emit(OpCodes.Ldc_I4_7);
						break;
					case 8:
						il.Emit(OpCodes.Ldc_I4_8);
						break;
					default:
						il.Emit(OpCodes.Ldc_I4, i);
						break;
					}
					il.Emit(OpCodes.Ldelem_Ref);
					Type paramType = paramsInfo[i].ParameterType;
					il.Emit(paramType.IsValueType ? OpCodes.Unbox_Any : OpCodes.Castclass, paramType);
				}
				il.Emit(OpCodes.Newobj, constructor);
				il.Emit(OpCodes.Ret);

				// The delegate is cached only once built and is reused for every later key equal
				// to aKey.
				CreateObject = gen.CreateDelegate(typeof(CreateObjectWithParams)) as CreateObjectWithParams;
				sCustomConstructorCache[aKey] = CreateObject;
			}

			return CreateObject;
		}
		#endregion

		#region Setting and Getting property values
		//--------------------------------------------------------------------

		public delegate void ValueSetter(object aObject, object aNewValue);
		public delegate object ValueGetter(object aObject);

		/// <summary>
		/// Getter and setter caches are keyed by a string built from the property name and the
		/// declaring type's FullName, and the same string names the DynamicMethod.
		/// </summary>
		private static readonly Dictionary<string, ValueGetter> sPropertyGetters = new Dictionary<string, ValueGetter>();
		private static readonly Dictionary<string, ValueSetter> sPropertySetters = new Dictionary<string, ValueSetter>();

		public static ValueSetter GetSetterDelegate (PropertyInfo aPropertyInfo)
		{
			string key = "_NFOC_set_" + aPropertyInfo.Name + "_" + aPropertyInfo.DeclaringType.FullName;
			ValueSetter setter;
			if (!sPropertySetters.TryGetValue(key, out setter))
			{

				// Passing true admits private setters; a property without a setter yields null,
				// which is not cached.
				MethodInfo methodSet = aPropertyInfo.GetSetMethod(true);
				if (methodSet == null)
				{
					return null;
				}

				Type[] setterArgsType = new Type[2] {typeof(object), typeof(object)};

				// The trailing true skips visibility checks, letting the IL call non-public
				// accessors; the method is owned by the declaring type.
				DynamicMethod setValueMethod = new DynamicMethod(key, typeof(void), setterArgsType, aPropertyInfo.DeclaringType, true);

				ILGenerator ilsetter = setValueMethod.GetILGenerator();
				ilsetter.Emit(OpCodes.Ldarg_0);
				ilsetter.Emit(OpCodes.Castclass, aPropertyInfo.DeclaringType);
				ilsetter.Emit(OpCodes.Ldarg_1);
				// IsClass is false for structs, enums and interfaces, so those property types go
				// through unbox.any; an int property then needs a boxed int, and passing null
				// throws.
				if (aPropertyInfo.PropertyType.IsClass)
				{
					ilsetter.Emit(OpCodes.Castclass, aPropertyInfo.PropertyType);
				}
				else
				{
					ilsetter.Emit(OpCodes.Unbox_Any, aPropertyInfo.PropertyType);
				}
				// Callvirt is used for the accessor, so an override on the instance's actual type
				// runs.
				ilsetter.EmitCall(OpCodes.Callvirt, methodSet, null);
				ilsetter.Emit(OpCodes.Ret);

				setter = (ValueSetter)setValueMethod.CreateDelegate(typeof(ValueSetter));
				sPropertySetters[key] = setter;
			}
			return setter;
		}

		public static void SetPropertyValue (object aObject, PropertyInfo aPropertyInfo, object aValue)
		{
			// For a property without a setter, GetSetterDelegate returns null and invoking it
			// throws NullReferenceException.
			ValueSetter setter = GetSetterDelegate(aPropertyInfo);
			setter(aObject, aValue);
		}

		public static ValueGetter GetGetterDelegate (PropertyInfo aPropertyInfo)
		{
			string key = "_NFOC_get_" + aPropertyInfo.Name + "_" + aPropertyInfo.DeclaringType.FullName;
			ValueGetter getter;
			if (!sPropertyGetters.TryGetValue(key, out getter))
			{

				MethodInfo methodGet = aPropertyInfo.GetGetMethod(true);
				if (methodGet == null)
				{
					return null;
				}

				Type[] getterArgsType = new Type[1] {typeof(System.Object)};

				// Unlike the setter, no skipVisibility flag is passed; the method relies on being
				// owned by the declaring type.
				DynamicMethod gettterValueMethod = new DynamicMethod(key, typeof(object), getterArgsType, aPropertyInfo.DeclaringType);

				ILGenerator ilgetter = gettterValueMethod.GetILGenerator();
				ilgetter.DeclareLocal(typeof(object));
				ilgetter.Emit(OpCodes.Ldarg_0);
				ilgetter.Emit(OpCodes.Castclass, aPropertyInfo.DeclaringType);
				ilgetter.EmitCall(OpCodes.Callvirt, methodGet, null);
				// Non-class results such as int are boxed so that the delegate can return object.
				if (!aPropertyInfo.PropertyType.IsClass)
				{
					ilgetter.Emit(OpCodes.Box, aPropertyInfo.PropertyType);
				}
				ilgetter.Emit(OpCodes.Ret);

				getter = (ValueGetter)gettterValueMethod.CreateDelegate(typeof(ValueGetter));
				sPropertyGetters[key] = getter;
			}
			return getter;
		}

		public static object GetPropertyValue (object aObject, PropertyInfo aPropertyInfo)
		{
			// For a property without a getter, GetGetterDelegate returns null and invoking it
			// throws NullReferenceException.
			ValueGetter getter = GetGetterDelegate(aPropertyInfo);
			return getter(aObject);
		}
		#endregion

		#region Unregistering Events
		//--------------------------------------------------------------------

		private static Dictionary<Type, Dictionary<string, FieldInfo>> SFieldInfos = new Dictionary<Type , Dictionary<string, FieldInfo>>();
		/// <summary>
		/// One cache holds lookups limited to the given type, the other holds lookups that walk up
		/// base types; both also store null for names not found.
		/// </summary>
		private static Dictionary<Type, Dictionary<string, FieldInfo>> SFieldInfosInherited = new Dictionary<Type, Dictionary<string, FieldInfo>>();

		public static void UnregisterAllEvents (object aObject)
		{
			Type type = aObject.GetType();

			// Field-like events are backed by a private instance field of the same name, which is
			// how each field is paired with its event. Private fields of base types are not
			// returned here, so only events declared on the runtime type are reached.
			FieldInfo[] fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (FieldInfo fi in fields)
			{
				// GetEvent with just a name finds only public events, so non-public events keep
				// their handlers.
				EventInfo ei = type.GetEvent(fi.Name);

				if (ei != null)
				{

					// Get the delegate from the event field
					MulticastDelegate del = (fi.GetValue(aObject) as MulticastDelegate);
					if (del != null)
					{

						// Get the invocation list as an array of delegates and run through them
						foreach (Delegate del2 in del.GetInvocationList())
						{
							// Each handler is removed through the event's own remove accessor, one
							// invocation-list entry at a time.
							ei.RemoveEventHandler(aObject, del2);
						}
					}
				}
			}
		}
		#endregion

		#region Types from String
		//--------------------------------------------------------------------

		public static List<Type> TypesFromStrings (IList<string> aTypeNames)
		{
			// Order is kept and unresolved names give null entries, so the result lines up index
			// by index with aTypeNames.
			List<Type> types = new List<Type>(aTypeNames.Count);
			foreach (string name in aTypeNames)
			{
				types.Add(FindType(name));
			}
			return types;
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Dictionary key for a class plus constructor signature. Its name is the class FullName
		/// followed by "_" and each parameter Type's hash code, so (string, int) gives
		/// FullName_h1_h2, where h1 and h2 are those Types' hash codes. Equality and hashing rest
		/// on that string, not on the Type objects.
		/// </summary>
		public class ClassKey : IComparable
		{
			/// <summary>
			/// mName and mHashCode are computed once in the constructor, so reassigning these
			/// public fields later leaves the key's identity unchanged.
			/// </summary>
			public Type mClassType;
			public Type[] mParameterTypes;
			private readonly string mName;
			private readonly int mHashCode;

			public ClassKey (Type aClassType, Type[] aParameterTypes)
			{
				mClassType = aClassType;
				mParameterTypes = aParameterTypes;

				StringBuilder sb = new StringBuilder();
				sb.Append(aClassType.FullName);
				// A null aParameterTypes throws here; an empty array gives just the FullName.
				foreach (Type parameter in aParameterTypes)
				{
					sb.Append("_").Append(parameter.GetHashCode());
				}
				mName = sb.ToString();
				mHashCode = mName.GetHashCode();
			}

			public override string ToString ()
			{
				return mName;
			}

			public override bool Equals (object obj)
			{
				return this.CompareTo(obj) == 0;
			}

			public override int GetHashCode ()
			{
				return mHashCode;
			}

			#region IComparable Members

			//IComparable.CompareTo implementation.
			//we need this for SortedLists and such
			public int CompareTo (object obj)
			{
				// Any object that is not a ClassKey, null included, compares as -1, so Equals is
				// false for it.
				ClassKey other = obj as ClassKey;
				if (other == null)
				{
					//this should not happen really...something went very wrong
					return -1;
				}
				if (object.ReferenceEquals(this, obj))
				{
					return 0;
				}
				// Keys order by hash code first and fall back to the name string only on a tie.
				int result = mHashCode.CompareTo(other.mHashCode);
				if (result == 0)
				{
					result = mName.CompareTo(other.mName);
				}
				return result;
			}

			#endregion
		}
		#endregion

		#region FieldInfo Caching
		//--------------------------------------------------------------------

		public static FieldInfo GetFieldInfo (Type aType, string aFieldName, bool aInherit)
		{
			// aInherit selects the cache, so one name can have a different cached answer in each.
			Dictionary<Type, Dictionary<string, FieldInfo>> cache = aInherit ? SFieldInfosInherited : SFieldInfos;

			Dictionary<string, FieldInfo> list;
			if (!cache.TryGetValue(aType, out list))
			{
				list = new Dictionary<string, FieldInfo>();
				cache[aType] = list;
			}
			FieldInfo fieldInfo;
			if (!list.TryGetValue(aFieldName, out fieldInfo))
			{
				if (aInherit)
				{
					FieldInfo fieldInfoTemp = null;
					Type typeTemp = aType;
					while (fieldInfoTemp == null && typeTemp != null)
					{
						// Only non-public static fields are searched, walking up through BaseType
						// until a type declares the name. This finds a private static field
						// declared on a base class, which GetField on the derived type does not
						// return.
						fieldInfoTemp = typeTemp.GetField(aFieldName, BindingFlags.NonPublic | BindingFlags.Static);
						if (fieldInfoTemp == null)
						{
							typeTemp = typeTemp.BaseType;
						}
						else
						{
							break;
						}
					}
					fieldInfo = fieldInfoTemp;
				}
				else
				{
					// Without inheritance only non-public static fields declared on aType itself
					// are found.
					fieldInfo = aType.GetField(aFieldName, BindingFlags.NonPublic | BindingFlags.Static);
				}
				list[aFieldName] = fieldInfo;
			}

			return fieldInfo;
		}
		#endregion

		static bool IsValidSearchAssembly(Assembly aAssembly)
		{
			// With no ApplicationManifest instance every assembly is searched; otherwise the
			// manifest decides which assemblies the scans may enter.
			ApplicationManifest appManifest = ApplicationManifest.Instance;
			if (appManifest == null)
			{
				return true;
			}
			return appManifest.IsValidSearchAssembly(aAssembly);
		}
	}
}
