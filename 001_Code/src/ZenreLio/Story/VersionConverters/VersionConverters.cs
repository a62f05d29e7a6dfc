/*
 * Registers three version converters, two for Jump and one for StoryFolder.
 * JumpTargetPinIncreaseVersionFix moves Jump from version 2 to 3 through one instruction on
 * TargetPinIndex. JumpTargetPinFix covers versions 1 to 3 and does its work only in
 * CustodianConvert, where it points the jump's target pin at the first input pin of its target
 * hub; Convert and PostConvert return empty logs. StoryFolderIncreaseVersionTo4Fix moves
 * StoryFolder from 3 to 4 and adds no instructions of its own.
 */
using System;
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework.Serialization;

namespace ZenreLio.Story.VersionConverters
{
	/// <summary>
	/// Jump now has a target pin index
	/// </summary>
	[VersionConverter(typeof(Jump))]
	public class JumpTargetPinIncreaseVersionFix : DefaultVersionConverter
	{
		public JumpTargetPinIncreaseVersionFix()
		{
			// The converter's whole effect on the data is this single entry, which names the
			// TargetPinIndex property with the clone-to-source-property-and-index instruction
			// type.
			Instruction instruction = new Instruction("TargetPinIndex", InstructionType.CloneTargetPropertyToSourcePropertyAndIndex);
			Instructions.Add(instruction);
		}

		#region IVersionConverter implementation

		public override int GetFromVersion(TypeInfo aTypeInfo)
		{
			return 2;
		}

		public override int GetToVersion(TypeInfo aTypeInfo)
		{
			return 3;
		}

		public override TypeInfo TargetType
		{
			get { return null; }
		}

		#endregion IVersionConverter implementation
	}

	/// <summary>
	/// adapts old targets pins of jump nodes to the new format
	/// </summary>
	[VersionConverter(typeof(Jump))]
	public class JumpTargetPinFix : IVersionConverter
	{	   
		#region IVersionConverter implementation
		
		// from version 1
		public int GetFromVersion(TypeInfo aTypeInfo)
		{
			// Starts one version earlier than JumpTargetPinIncreaseVersionFix but ends at the same
			// version 3.
			return 1;
		}

		public int GetToVersion(TypeInfo aTypeInfo)
		{
			return 3;
		}

		public int MaxFromSaveFileVersion
		{
			get { return int.MaxValue; }
		}

		public TypeInfo TargetType
		{
			get { return null; }
		}
		
		public ConversionPasses PerformedPasses
		{
			// The work happens in the post-factory pass and for project contexts only, so it runs
			// on built Jump models rather than on raw property containers.
			get { return ConversionPasses.PostFactory; }
		}

		public ConverterContext.Contexts SerializationContexts
		{
			get { return ConverterContext.Contexts.Project; }
		}

		public bool IsPersistencyRelevant
		{
			get { return true; }
		}
		
		public bool ExactFosterlingTypeMatch
		{
			get { return true; }
		}

		public bool ReadOnly
		{
			get { return false; }
		}

		public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
		{
			// Property containers are left untouched here; the empty list means no log entries.
			return new List<IConverterLogEntryAction>();
		}
	
		public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
		{
			return new List<IConverterLogEntryAction>();
		}

		public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
		{
			List<IConverterLogEntryAction> logActions = new List<IConverterLogEntryAction>();
			// The cast throws InvalidCastException if the model is not a Jump.
			Jump jump = (Jump)aModel;

			Hub targetHub = jump.Target.CurrentModel.Model as Hub;
			// A target that is missing or not a Hub leaves the pin reference unchanged.
			if (targetHub != null)
			{
				if (targetHub.InputPins.Count > 0)
				{
					// Index 0 is always chosen, so a hub with two input pins gets its first one.
					jump.TargetPinReference = new ObservablePinReference(targetHub.InputPins[0]);
					logActions.Add(new ConverterLogEntryAction("Set target pin reference to one and only pin of referenced hub."));
				}
			}

			// Holds at most one entry, and it is empty when nothing was changed.
			return logActions;
		}

		public void ClearCache() { }
		#endregion IVersionConverter implementation
	}

	[VersionConverter(typeof(StoryFolder))]
	public class StoryFolderIncreaseVersionTo4Fix : DefaultVersionConverter
	{
		#region IVersionConverter implementation

		public override int GetFromVersion(TypeInfo aTypeInfo)
		{
			return 3;
		}

		public override int GetToVersion(TypeInfo aTypeInfo)
		{
			return 4;
		}

		public override TypeInfo TargetType
		{
			get { return null; }
		}

		#endregion IVersionConverter implementation
	}
}
