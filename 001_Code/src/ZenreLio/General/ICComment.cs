/*
 * Declares the comment contract, tagged with interface id 22. It has a schema getter and two
 * settable properties, a creator string and a creation DateTime.
 */
using System;
using System.Windows;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General
{
    [InterfaceId(22)]
    public interface ICComment : IContract
    {
        IInterfaceSchema CommentInterfaceSchema { get; }
        [PropertyId(1)]
        string CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn is a value-type DateTime, so it can never be null; an unset value reads as
        /// DateTime's default.
        /// </summary>
        [PropertyId(2)]
        DateTime CreatedOn { get; set; }
    }
}
