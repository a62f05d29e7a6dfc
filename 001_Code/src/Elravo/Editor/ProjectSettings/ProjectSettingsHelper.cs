/*
 * Gives editor code static access to the project's general and flow settings models. Each model's
 * repository Id is cached in a static field, so later reads fetch the model by Id instead of
 * scanning all models of that type. An Id of 0 means nothing is cached, and Reset puts both caches
 * back to that state. Flow layout values combine the project model with per-session diagram panel
 * settings, and view toggles use only the session side.
 */
using System;
using System.Linq;
using Elravo.ModelFramework;
using ZenreLio.Story;
using ZenreLio.General.ProjectSettings;
using Elravo.Wpf.Framework.Diagram;
using SelviRex.Client;

namespace Elravo.Editor.ProjectSettings
{
	public static class ProjectSettingsHelper
	{
		/// <summary>
		/// Clears both cached Ids, so the next ProjectSettings read on each class scans the
		/// repository again.
		/// </summary>
		public static void Reset()
		{
			General.ResetIDs();
			Flow.ResetIDs();
		}

		public static class General
		{
			/// <summary>
			/// 0 means no cached model; any other value is the Id of the settings model found by
			/// the last scan.
			/// </summary>
			static ulong sSettingsId;

			internal static void ResetIDs()
			{
				sSettingsId = 0;
			}

			/// <summary>
			/// The first read scans for the first ProjectSettingsGeneral and caches its Id, or
			/// returns null and caches nothing. Later reads fetch by that Id. If that model is
			/// gone, the Id is cleared and the getter calls itself once; that call takes the scan
			/// path, so the recursion stops after one step.
			/// </summary>
			public static ProjectSettingsGeneral ProjectSettings
			{
				get
				{
					if (sSettingsId == 0)
					{
						var lSettings = ModelRepository.Instance.GetModels<ProjectSettingsGeneral>().FirstOrDefault();
						if (lSettings == null)
						{
							sSettingsId = 0;
							return null;
						}

						sSettingsId = lSettings.Id;
						return lSettings;
					}

					var lModel = ModelRepository.Instance.GetModel<ProjectSettingsGeneral>(sSettingsId);
					if (lModel != null)
						return lModel;

					sSettingsId = 0;
					return ProjectSettings;
				}
			}

			#region properties

			public static bool AskForCommitMessage
			{
				get { return ProjectSettings.AskForCommitMessage; }
				set { ProjectSettings.AskForCommitMessage = value; }
			}

			public static bool AddChangeLogToCommitMessage
			{
				get { return ProjectSettings.AddChangeLogToCommitMessage; }
				set { ProjectSettings.AddChangeLogToCommitMessage = value; }
			}

			#endregion

			#region Lists

			public static global::Elravo.ModelFramework.IObservableList<ProjectSettingsGeneral.ExternalApplicationDefinition> ExternalApplications
			{
				get { return ProjectSettings.ExternalApplications; }
			}

			#endregion
		}

		public static class Flow
		{
			static ulong sSettingsId;

			internal static void ResetIDs()
			{
				sSettingsId = 0;
			}

			/// <summary>
			/// Same caching as General.ProjectSettings, but any repository exception yields null. A
			/// failed scan leaves the Id at 0, and a failed fetch by Id keeps the cached Id, so the
			/// next read retries the same path.
			/// </summary>
			public static ProjectSettingsFlow ProjectSettings
			{
				get
				{
					if (sSettingsId == 0)
					{
						try
						{
							var lSettings = ModelRepository.Instance.GetModels<ProjectSettingsFlow>().FirstOrDefault();
							if (lSettings == null)
							{
								sSettingsId = 0;
								return null;
							}

							sSettingsId = lSettings.Id;
							return lSettings;
						}
						catch (Exception)
						{
							return null;
						}

					}

					ProjectSettingsFlow lModel;
					try
					{
						lModel = ModelRepository.Instance.GetModel<ProjectSettingsFlow>(sSettingsId);
					}
					catch (Exception)
					{
						return null;
					}

					if (lModel != null)
						return lModel;

					sSettingsId = 0;
					return ProjectSettings;
				}
			}

			/// <summary>
			/// Session values come from the DiagramPanelSettings singleton and are not stored in
			/// the project model.
			/// </summary>
			public static DiagramPanelSettings SessionSettings
			{
				get
				{

					return DiagramPanelSettings.Instance;
				}
			}

			#region properties

			/// <summary>
			/// The project grid size is used only when the project enforces it. Example:
			/// GridSizeEnforced false, session grid 10, project grid 20 gives 10.
			/// </summary>
			public static float GridSize
			{
				get
				{
					var lGridSize = ProjectSettings;
					return (!lGridSize.GridSizeEnforced) ? SessionSettings.GridSize : lGridSize.GridSize;
				}
			}

			/// <summary>
			/// The session spacing is used only when spacing isn't enforced and the connector mode
			/// is not FullOnline. In FullOnline mode the project spacing applies even with
			/// SpacingEnforced false.
			/// </summary>
			public static float SpacingVertical
			{
				get
				{
					var lSpacingSettings = ProjectSettings;
					return (lSpacingSettings.SpacingEnforced == false && AwsConnector.Instance.Mode != AwsMode.FullOnline)
						? SessionSettings.SpacingVertical : lSpacingSettings.SpacingVertical;
				}
			}
			public static float SpacingHorizontal
			{
				get
				{
					var lSpacingSettings = ProjectSettings;
					return (lSpacingSettings.SpacingEnforced == false && AwsConnector.Instance.Mode != AwsMode.FullOnline)
						? SessionSettings.SpacingHorizontal : lSpacingSettings.SpacingHorizontal;
				}
			}

			/// <summary>
			/// These toggles read and write only the session settings, so changing them never
			/// touches the project model.
			/// </summary>
			public static bool ShowGrid
			{
				get { return SessionSettings.ShowGrid; }
				set { SessionSettings.ShowGrid = value; }
			}

			public static bool SnapToGrid
			{
				get { return SessionSettings.SnapToGrid; }
				set { SessionSettings.SnapToGrid = value; }
			}

			public static bool ShowTemplateInfo
			{
				get { return SessionSettings.ShowTemplateInfo;}
				set { SessionSettings.ShowTemplateInfo = value;}
			}

			public static bool ShowPreviewImage
			{
				get { return SessionSettings.ShowPreviewImage;}
				set { SessionSettings.ShowPreviewImage = value;}
			}

			public static bool EnableLodding
			{
				get { return SessionSettings.EnableLodding; }
				set { SessionSettings.EnableLodding = value; }
			}

			public static int ConnectionZIndex
			{
				get { return SessionSettings.ConnectionZIndex; }
				set { SessionSettings.ConnectionZIndex = value; }
			}

			#endregion
		}
	}
}
