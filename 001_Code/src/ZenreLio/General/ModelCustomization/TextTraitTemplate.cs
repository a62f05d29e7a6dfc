/*
 * Abstract base for the short, medium and large text templates, adding nothing to TraitTemplate
 * beyond its class id and its own static schema and type-info fields. Its protected constructor
 * and Dispose only chain to TraitTemplate. The three text leaf classes override ClassSchema and
 * TypeInfo again, so their instances report their own values, not these.
 */
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Attributes;
using Color = Elravo.ModelFramework.Types.Color;

namespace ZenreLio.General.ModelCustomization
{
	/// <summary>
	/// Declares ITraitTemplateCategory once here, so the three text leaf classes inherit it.
	/// </summary>
	[Elravo.ModelFramework.Schema.ClassIdAttribute( (ushort) 49)]
	public abstract class TextTraitTemplate : ZenreLio.General.ModelCustomization.TraitTemplate, ITraitTemplateCategory

	{
		#region Fields
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Protected because the class is abstract; each text leaf's constructor passes through
		/// here to TraitTemplate.
		/// </summary>
		protected TextTraitTemplate() : base() 
		{
			// Init start states
			#region Custom ctor
			#endregion Custom ctor
		}
		#endregion Constructors

		#region Destructor
		public override void Dispose()
		{
			#region Custom dtor
			#endregion Custom dtor

			base.Dispose();
		}
		#endregion Destructor



		#region SubclassHooks
		#endregion SubclassHooks

		#region static ModelSchema
		private static IClassSchema sClassSchema = null;
		/// <summary>
		/// Describes TextTraitTemplate itself, and is what TextTraitTemplate.StaticTypeInfo returns
		/// when called without an instance.
		/// </summary>
		private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(TextTraitTemplate));
		#endregion static ModelSchema

		#region Public ModelSchema members

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
		{
			get
			{
				return sClassSchema;
			}
		}

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		[Elravo.ModelFramework.Attributes.TransientModelProperty(  )]
		public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		#endregion Public ModelSchema members

	}
}
