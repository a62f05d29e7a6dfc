/*
 * Defines a model object with two coordinates that derives from BusinessModel. The factory creates
 * an instance through ModelGenerator and then assigns both coordinates through the property
 * setters. Each setter passes the old and new value to the shared custodian. The coordinates are
 * stored as float but exposed as double.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Extensions;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Tools;
using Elravo.Tools.StaticUtils;
using ZenreLio;
using ZenreLio.Worlds;

namespace ZenreLio.Worlds
{
/// <summary>
/// Auto generated class description of WorldPoint
/// </summary>
 [Elravo.ModelFramework.Schema.ClassId(84)]
 public class WorldPoint 
   : Elravo.ModelFramework.BusinessModel,
     IWorldPoint
 {

    private static IClassSchema sClassSchema = null;
    private static IInterfaceSchema sWorldPointInterfaceSchema = null;
    /// <summary>
    /// Resolved once when the type initialises, and returned by both TypeInfo and StaticTypeInfo.
    /// </summary>
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(WorldPoint));

   /// <summary>
   /// Factory method for the class WorldPoint.
   /// </summary>
   public static WorldPoint MakeWorldPoint(double aX, double aY)
   {
       // Instances are created through ModelGenerator rather than a constructor, so X and Y go
       // through their setters and the custodian.
       WorldPoint result = ModelGenerator.Make<WorldPoint>();
       result.X = aX;
       result.Y = aY;
       return result;
   }


   /// <summary>
   /// The backing store is float, so setting X to 0.1 keeps the nearest float, which reads back as
   /// about 0.100000001.
   /// </summary>
   private float mX;
   public double X
   {
        get
        {
            return mX;
        }
        set
        {
            // The field changes only inside the callback given to SettingValue, which also
            // receives the property name and the old and new values.
            Custodians.Instance.SettingValue(this, 
                                             "X", 
                                             mX,
                                             value, 
                                             (aVal) => 
                                             {
                                                 mX = (float) aVal;
                                             }
                                             );
        }
   }

   private float mY;
   public double Y
   {
        get
        {
            return mY;
        }
        set
        {
            // Follows the same pattern as X, under the name "Y".
            Custodians.Instance.SettingValue(this, 
                                             "Y", 
                                             mY,
                                             value, 
                                             (aVal) => 
                                             {
                                                 mY = (float) aVal;
                                             }
                                             );
        }
   }

   /// <summary>
   /// These properties are marked transient and return static values that all instances share.
   /// </summary>
   [TransientModelProperty]
   public override IClassSchema ClassSchema
   {
       get { return sClassSchema; }
   }

   [TransientModelProperty]
   public IInterfaceSchema WorldPointInterfaceSchema
   {
       get { return sWorldPointInterfaceSchema; }
   }

   [TransientModelProperty]
   public override TypeInfo TypeInfo
   {
       get { return sTypeInfo; }
   }

   [TransientModelProperty]
   public static TypeInfo StaticTypeInfo
   {
       get { return sTypeInfo; }
   } 
 }
}
