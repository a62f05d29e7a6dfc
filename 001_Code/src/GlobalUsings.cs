// Names written for an older enclosing Elravo.* namespace.
global using ModelFramework = global::Elravo.ModelFramework;
global using StaticUtils = global::Elravo.Tools.StaticUtils;
global using ReferencingCache = global::Elravo.ModelFramework.ReferencingCache;
