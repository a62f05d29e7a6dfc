using System;

namespace LIds.ZenreLio
{
    ///<summary>
    ///This class was auto generated</summary>
    public static class ElravoApp
    {
        /// <summary>
        /// _Self_ holds the keys for ElravoApp itself rather than for one of its members.
        /// </summary>
        public static class _Self_
        {
            public const String Caption = "ZenreLio.ElravoApp._Self_.Caption";
        }
    }
}
