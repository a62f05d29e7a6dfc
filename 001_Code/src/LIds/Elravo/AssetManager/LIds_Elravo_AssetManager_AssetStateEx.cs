/*
 * Declares string keys for five asset states. Each value is the class's namespace path without the
 * leading LIds segment, followed by the state name.
 */
using System;

namespace LIds.Elravo.AssetManager
{
    /// <summary>
    /// This class was auto generated.
    /// </summary>
    public static class AssetStateEx
    {
        public const String Unknown = "Elravo.AssetManager.AssetStateEx.Unknown";
        public const String Pending = "Elravo.AssetManager.AssetStateEx.Pending";
        public const String Working = "Elravo.AssetManager.AssetStateEx.Working";
        public const String Error = "Elravo.AssetManager.AssetStateEx.Error";
        public const String Ok = "Elravo.AssetManager.AssetStateEx.Ok";
    }
}
