/*
 * Defines a diagram item model for a location anchor with a position, a colour and a size. Each of
 * these is held in a private field, and its setter passes Custodians.Instance.SettingValue the
 * property name from CLocationItemAnchor, the old value, the new value and a lambda that writes
 * the field. PositionX and PositionY read and write the two coordinates of that same stored point.
 * The display name is computed by LocationHelper and cannot be set, and an owner position is held
 * only transiently. Schemas and type info come from static fields shared by all instances.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Tools;
using Elravo.ModelFramework.Types;
using ZenreLio.Worlds.Tools;
using System.Windows;
using Elravo.Tools.StaticUtils;


namespace ZenreLio.Worlds
{
    /// <summary>
    /// Exposes the class under the name "LocationAnchor" and lists base properties, such as
    /// DisplayName, Children and TechnicalName, to leave out of that exposure.
    /// </summary>
    [Elravo.ModelFramework.Attributes.ApiExposedPropertyAttribute("LocationAnchor", true, HiddenProperties = "DisplayName, Children, TechnicalName, BackgroundColor, Text, ShortId, ExternalId")]
    [ClassId(172)]
    public class LocationItemAnchor : DiagramItem, ILocationItemAnchor
    {
        /// <summary>
        /// Marked transient, localized and calculated: the value is derived each time it is read
        /// and is not stored on the anchor.
        /// </summary>
        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute][Elravo.ModelFramework.Attributes.LocalizedStringModelPropertyAttribute][Elravo.ModelFramework.Attributes.CalculatedModelPropertyAttribute]
        public override string DisplayName
        {
            get
            {
                // Delegates to LocationHelper with the anchor itself, so the name follows whatever
                // state the helper reads from it.
                return LocationHelper.GetAnchorDisplayNameName(this);
            }
            // Empty setter: assignments are accepted and dropped, so the name can only change
            // through what the helper computes.
            set
            {
            }
        }

        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public Point TransientOwnerPosition
        {
            get
            {
                return mTransientOwnerPosition;
            }
            set
            {
                mTransientOwnerPosition = value;
                // Raises the change notification on every assignment, even when the value is
                // unchanged. Unlike the anchor properties below, it does not go through the
                // custodian call.
                RaisePropertyChanged("TransientOwnerPosition");
            }
        }

        public Point AnchorPosition
        {
            get
            {
                return mAnchorPosition;
            }
            set
            {
                // The field changes only when the custodian runs the lambda it is given, so the
                // getter reflects whatever that lambda last wrote.
                Custodians.Instance.SettingValue( this, CLocationItemAnchor.AnchorPositionProperty, mAnchorPosition, value, (aVal) => mAnchorPosition = aVal );
            }
        }

        /// <summary>
        /// Exposed under the shorter name "Color".
        /// </summary>
        [ApiExposedProperty("Color")]
        public Color AnchorColor
        {
            get
            {
                return mAnchorColor;
            }
            set
            {
                Custodians.Instance.SettingValue( this, CLocationItemAnchor.AnchorColorProperty, mAnchorColor, value, ( aVal ) => mAnchorColor = aVal );
            }
        }

        [ApiExposedProperty]
        public LocationAnchorSize AnchorSize
        {
            get
            {
                return mAnchorSize;
            }
            set
            {
                Custodians.Instance.SettingValue( this, CLocationItemAnchor.AnchorSizeProperty, mAnchorSize, value, ( aVal ) => mAnchorSize = aVal );
            }
        }

        /// <summary>
        /// Exposed as "PosX"; it reads and writes the X coordinate of mAnchorPosition, the same
        /// field AnchorPosition uses.
        /// </summary>
        [ApiExposedProperty("PosX", false)]
        public Double PositionX
        {
            get
            {
                return mAnchorPosition.X;
            }
            set
            {
                // Rebuilds the point and keeps the old Y: starting from (3, 7), setting 10 gives
                // (10, 7). It writes the field directly rather than through the custodian, as
                // AnchorPosition does.
                mAnchorPosition = new Point( value, mAnchorPosition.Y );
            }
        }

        [ApiExposedProperty("PosY", false)]
        public Double PositionY
        {
            get
            {
                return mAnchorPosition.Y;
            }
            set
            {
                // Same as PositionX, but for Y: starting from (3, 7), setting 2 gives (3, 2).
                mAnchorPosition = new Point( mAnchorPosition.X, value );
            }
        }

        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public override IClassSchema ClassSchema
        {
            get
            {
                return sClassSchema;
            }
        }

        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public IInterfaceSchema DisplayNameInterfaceSchema
        {
            get
            {
                return sDisplayNameInterfaceSchema;
            }
        }

        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public override IInterfaceSchema DiagramItemInterfaceSchema
        {
            get
            {
                return sDiagramItemInterfaceSchema;
            }
        }

        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public IInterfaceSchema LocationItemAnchorInterfaceSchema
        {
            get
            {
                return sLocationItemAnchorInterfaceSchema;
            }
        }

        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public override IInterfaceSchema ParentInterfaceSchema
        {
            get
            {
                return sParentInterfaceSchema;
            }
        }

        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public override TypeInfo TypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public static TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        /// <summary>
        /// Static schemas shared by every anchor; the schema properties above return these fields
        /// as they are, which is null until they are assigned.
        /// </summary>
        static IClassSchema sClassSchema = null;
        static IInterfaceSchema sDisplayNameInterfaceSchema = null;
        static IInterfaceSchema sDiagramItemInterfaceSchema = null;
        static IInterfaceSchema sLocationItemAnchorInterfaceSchema = null;
        static IInterfaceSchema sParentInterfaceSchema = null;
        /// <summary>
        /// Looked up once when the type is initialized; both TypeInfo and StaticTypeInfo return it.
        /// </summary>
        readonly static TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo( typeof( LocationItemAnchor ) );
        Point mTransientOwnerPosition;
        Point mAnchorPosition;
        /// <summary>
        /// Default colour, built from four float components and used until AnchorColor is set.
        /// </summary>
        Color mAnchorColor=new Color( 0.44140625f, 0.625f, 0.625f, 1f );
        /// <summary>
        /// New anchors start at Medium size.
        /// </summary>
        LocationAnchorSize mAnchorSize=LocationAnchorSize.Medium;
    }
}
