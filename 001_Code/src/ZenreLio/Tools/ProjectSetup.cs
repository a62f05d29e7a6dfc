/*
 * Builds the standard model tree of a new project: top-level folders for story, worlds, actors,
 * assets, notes, journeys, settings and global variables, plus a customization RootFolder holding
 * features, model-template and trait-template folders. Every folder is made the same way:
 * ModelGenerator.Make creates it for a parent and runs an init callback that sets its caption key
 * and, for typed folders, an Id, a SystemName and the types it accepts. The parent then adds it to
 * its Children inside DoInCustodianMode, and Custodians activates it. The steps share no state
 * except the model tree and ModelRepository, where later steps look up folders made by earlier
 * ones with First(), so the order of calls in SetupProject matters.
 */
using Elravo.Support.Reflection;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using Elravo.Support;
using Elravo.Support.Utils;
using ZenreLio.General;
using ZenreLio.Story;
using Elravo.Tools.StaticUtils;
using ZenreLio.Worlds;
using ZenreLio.General.ModelCustomization;
using ZenreLio.General.ModelCustomization.Tools;
using ZenreLio.Entities;
using ZenreLio.Assets;
using ZenreLio.Journeys;
using ZenreLio.General.ProjectSettings;
using ZenreLio.Scripting;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Utils;
using ZenreLio.Notes;
using Elravo.Support.Logging;

namespace ZenreLio.Tools
{
    /// <summary>
    /// Stateless static helper: everything it builds is held in the project model,
    /// ModelRepository.Instance and Custodians.Instance, none of which this class owns.
    /// </summary>
    public static class ProjectSetup
    {
        #region StandardfoldersSetup

        /// <summary>
        /// Fills the given project in place. On a fresh project the project ends with nine direct
        /// children (story, worlds, actors, assets, customization root, notes, journeys, settings,
        /// global variables), the ModelTemplatesFolder with 18 typed folders (5 + 7 + 1 + 1 + 2 + 2
        /// from the steps below), and the TraitTemplatesFolder with six.
        /// </summary>
        public static void SetupProject(Project aProject)
        {
            #region Setup StoryTreeFolder

            // Make takes the parent and an init callback; the callback sets DisplayName to a
            // dotted caption key of the form Namespace.Type._Self_.Caption rather than shown text.
            var story = ModelGenerator.Make<StoryFolder>(aProject, aFolder =>
                                          {
                                              aFolder.DisplayName = "ZenreLio.Story.StoryFolder._Self_.Caption";                                              
                                          });

            // The folder is not counted as attached just because Make received the parent: it is
            // added to the project's Children here, inside the project's custodian mode.
            aProject.DoInCustodianMode(project => project.Children.Add(story));
            // In every block of this class, activation comes after the add, so each folder is
            // already among its parent's Children when Custodians activates it.
            Custodians.Instance.ActivateModel(story);

            #endregion
            #region Setup WorldsTreeFolder

            // Same make, attach and activate steps as the story folder; only the folder type and
            // caption key change.
            var worlds = ModelGenerator.Make<WorldsFolder>(aProject, aFolder =>
                                               {
                                                   aFolder.DisplayName = "ZenreLio.Worlds.WorldsFolder._Self_.Caption";                                                                                                      
                                               });

            aProject.DoInCustodianMode(project => project.Children.Add(worlds));
            Custodians.Instance.ActivateModel(worlds);

            #endregion
            #region Setup ActorsTreeFolder

            // Actors folder, built the same way and placed third among the project's children.
            var actors = ModelGenerator.Make<ActorsFolder>(aProject, aFolder =>
                                                 {
                                                     aFolder.DisplayName = "ZenreLio.Entities.ActorsFolder._Self_.Caption";                                                                                                                              
                                                 });

            aProject.DoInCustodianMode(project => project.Children.Add(actors));
            Custodians.Instance.ActivateModel(actors);

            #endregion

            #region Setup AssetsTreeFolder

            // Assets folder. It is the last of the four top-level folders made directly in this
            // method; the remaining top-level folders come from the calls below.
            var assets = ModelGenerator.Make<AssetsFolder>(aProject, aFolder =>
                                              {
                                                  aFolder.DisplayName = "ZenreLio.Assets.AssetsFolder._Self_.Caption";
                                                  
                                              });

            aProject.DoInCustodianMode(project => project.Children.Add(assets));
            Custodians.Instance.ActivateModel(assets);

            #endregion
                        
            // Has to come first among these calls: it creates the RootFolder and
            // ModelTemplatesFolder that the later calls fetch with First(), which throws
            // InvalidOperationException on an empty sequence. Passing false selects the current,
            // not the legacy, feature generators.
            SetupProjectForModelCustomization(aProject, false);
            // Builds the trait-template tree under the RootFolder made by the previous call. It
            // must also come before the global-variable step at the end, which fetches the
            // TraitTemplatesFolder with First().
            SetupProjectForModelCustomization2(aProject);
            // Steps 3, 4 and 5 each add typed folders to the first ModelTemplatesFolder without
            // checking what already exists, so each is called once here.
            SetupProjectForModelCustomization3();
            SetupProjectForModelCustomization4();
            SetupProjectForModelCustomization5();
            // Appends the query reference-strip type to the reference trait folder. Because step 2
            // has already run, its fallback call to step 2 is not taken.
            SetupProjectForModelCustomization6();
            // Besides the location text and image folders, this call runs
            // SetupProjectForGlobalVariablesAndIntroduceScriptTypedFolder. That method therefore
            // runs twice during SetupProject: here and on the last line.
            SetupProjectForModelCustomization7(aProject);
            SetupProjectForNotes(aProject);
            SetupProjectForJourneys(aProject);
            // false marks a new project, not a conversion. As a result, the flow settings are
            // created with BuiltInScriptSupport set to true.
            SetupProjectForProjectSettings(aProject, false);
            // Second run of the global-variable setup. Each folder it makes is gated by a
            // repository lookup on its Id, so folders the first run created are not made again
            // when the repository finds them.
            SetupProjectForGlobalVariablesAndIntroduceScriptTypedFolder(aProject);
        }

        #region ModelIntegration

        /// <summary>
        /// Creates the customization RootFolder under the project with two branches. The first is a
        /// features folder holding two generated feature blueprints. The second is a
        /// ModelTemplatesFolder with five typed folders: entity, flow fragment, dialog fragment,
        /// dialog and location. The entity folder also receives two default templates.
        /// aGenerateEntityDefaults set to true switches to the legacy feature generators. Returns
        /// the RootFolder.
        /// </summary>
        public static RootFolder SetupProjectForModelCustomization(Project aProject, bool aGenerateEntityDefaults)
        {
            #region Setup ModelCustomization

            var modelCustomizationRoot = ModelGenerator.Make<RootFolder>(aProject, aFolder =>
                                          {
                                              aFolder.DisplayName = "ZenreLio.General.ModelCustomization.RootFolder._Self_.Caption";                                              
                                          });

            // The RootFolder becomes a direct child of the project. Step 2 later looks it up with
            // First() to hang the trait templates under it.
            aProject.DoInCustodianMode(project => project.Children.Add(modelCustomizationRoot));
            Custodians.Instance.ActivateModel(modelCustomizationRoot);

            #region Setup FeaturesTreeFolder

            // Features are created before any templates because the entity templates below take
            // the two generated blueprints as inputs.
            var features = ModelGenerator.Make<FeaturesFolder>(modelCustomizationRoot, aFolder =>
                                               {
                                                   aFolder.DisplayName = "ZenreLio.General.ModelCustomization.FeaturesFolder._Self_.Caption";
                                               });

            modelCustomizationRoot.DoInCustodianMode(parent => parent.Children.Add(features));
            Custodians.Instance.ActivateModel(features);

            // Both blueprints are assigned on each branch of the if below, so they are definitely
            // set before the template generators use them.
            FeatureBlueprint featurebasic;
            FeatureBlueprint featureExtended;

            // true selects the legacy generators, false the current ones. In both branches the
            // features folder is the target for the basic and the extended blueprint. SetupProject
            // passes false.
            if (aGenerateEntityDefaults)
            {
                featurebasic = TraitManager.Instance.GenerateLegacyEntityBasicCharFeature(features);
                featureExtended = TraitManager.Instance.GenerateLegacyEntityExtendedCharFeature(features);
            }
            else
            {
                featurebasic = TraitManager.Instance.GenerateEntityBasicCharFeature(features);
                featureExtended = TraitManager.Instance.GenerateEntityExtendedCharFeature(features);
            }

            #endregion

            #region Setup ModelTemplatesTreeFolder
            // Container for the typed template folders. Steps 3, 4, 5 and 7 and the
            // global-variable step later find it through ModelRepository with First() and add more
            // typed folders to it.
            var modelTemplates = ModelGenerator.Make<ModelTemplatesFolder>(modelCustomizationRoot, aFolder =>
                                               {
                                                   aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesFolder._Self_.Caption";
                                               });

            modelCustomizationRoot.DoInCustodianMode(parent => parent.Children.Add(modelTemplates));
            Custodians.Instance.ActivateModel(modelTemplates);
            #region Setup EntityModelTemplatesTypedFolder

            // A typed folder gets a fixed Id and SystemName from static members of
            // ModelTemplatesTypedFolder, plus a ModelType naming the model type its templates
            // belong to. The Ids are what repository lookups use, for example
            // GetModel(sIdConditions) in the global-variable step.
            var entityModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(modelTemplates, aFolder =>
                                                                                                    {
                                                                                                        aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Entity_.Caption";
                                                                                                        aFolder.Id = ModelTemplatesTypedFolder.sIdEntities;
                                                                                                        aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderEntitiesSystemName;
                                                                                                        // ModelType is set inside the folder's own custodian
                                                                                                        // mode, nested in the init callback, while
                                                                                                        // DisplayName, Id and SystemName are plain
                                                                                                        // assignments.
                                                                                                        aFolder.DoInCustodianMode(obj => obj.ModelType = Entity.StaticTypeInfo);
                                                                                                    });

            modelTemplates.DoInCustodianMode(parent => parent.Children.Add(entityModelTemplates));
            Custodians.Instance.ActivateModel(entityModelTemplates);

            // The supporting-character template receives only the basic feature. The
            // main-character template receives both basic and extended, so it carries the larger
            // feature set.
            TraitManager.Instance.GenerateSupportingCharacterDefaultTemplate(entityModelTemplates, featurebasic);
            TraitManager.Instance.GenerateMainCharacterDefaultEntityTemplate(entityModelTemplates, featurebasic, featureExtended);
            #endregion

            #region Setup FlowFragmentModelTemplatesTypedFolder

            // Same shape as the entity folder with FlowFragment as ModelType. Neither this folder
            // nor the three after it gets default templates.
            var flowFragmentModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(modelTemplates, aFolder =>
                                                                        {
                                                                            aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_FlowFragment_.Caption";
                                                                            aFolder.Id = ModelTemplatesTypedFolder.sIdFlowFragments;
                                                                            aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderFlowFragmentsSystemName;
                                                                            aFolder.DoInCustodianMode(obj => obj.ModelType = FlowFragment.StaticTypeInfo);
                                                                        });
            
            modelTemplates.DoInCustodianMode(parent => parent.Children.Add(flowFragmentModelTemplates));
            Custodians.Instance.ActivateModel(flowFragmentModelTemplates);
            #endregion

            #region Setup DialogFragmentModelTemplatesTypedFolder

            // Dialog fragments get their own folder, separate from the dialog folder that follows.
            var dialogFragmentModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(modelTemplates, aFolder =>
            {
                aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_DialogFragment_.Caption";
                aFolder.Id = ModelTemplatesTypedFolder.sIdDialogFragments;
                aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderDialogFragmentsSystemName;
                aFolder.DoInCustodianMode(obj => obj.ModelType = DialogFragment.StaticTypeInfo);
            });

            modelTemplates.DoInCustodianMode(parent => parent.Children.Add(dialogFragmentModelTemplates));
            Custodians.Instance.ActivateModel(dialogFragmentModelTemplates);
            #endregion

            #region Setup DialogModelTemplatesTypedFolder

            var dialogModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(modelTemplates, aFolder =>
                                                                        {
                                                                            aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Dialog_.Caption";
                                                                            aFolder.Id = ModelTemplatesTypedFolder.sIdDialogs;
                                                                            aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderDialogsSystemName;
                                                                            aFolder.DoInCustodianMode(obj => obj.ModelType = Dialog.StaticTypeInfo);
                                                                        });

            modelTemplates.DoInCustodianMode(parent => parent.Children.Add(dialogModelTemplates));
            Custodians.Instance.ActivateModel(dialogModelTemplates);
            #endregion

            #region Setup LocationModelTemplatesTypedFolder

            // Location is the last typed folder this method makes. The location text and image
            // folders are added later by step 7.
            var locationModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(modelTemplates, aFolder =>
                                                                        {
                                                                            aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Location.Caption";
                                                                            aFolder.Id = ModelTemplatesTypedFolder.sIdLocations;
                                                                            aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderLocationsSystemName;
                                                                            aFolder.DoInCustodianMode(obj => obj.ModelType = Location.StaticTypeInfo);
                                                                        });

            modelTemplates.DoInCustodianMode(parent => parent.Children.Add(locationModelTemplates));
            Custodians.Instance.ActivateModel(locationModelTemplates);
            #endregion

            #endregion

            #endregion

            // Callers that build further on the customization root can use the returned value;
            // SetupProject ignores it.
            return modelCustomizationRoot;
        }

        /// <summary>
        /// Builds the trait-template tree: one TraitTemplatesFolder under the first RootFolder,
        /// with five typed folders each listing the trait template types it allows. The method
        /// returns without changes when any TraitTemplatesFolder already exists, so repeated calls
        /// such as the fallback from step 6 add nothing.
        /// </summary>
        public static void SetupProjectForModelCustomization2(Project aProject)
        {
            var traitroot = ModelRepository.Instance.GetModels<TraitTemplatesFolder>().FirstOrDefault();
            // Any existing TraitTemplatesFolder ends the method, whatever typed folders it holds;
            // the children are not checked one by one.
            if (traitroot != null)
            {
                return;
            }

            // First() throws InvalidOperationException when there is no RootFolder, so
            // SetupProjectForModelCustomization must run before this.
            var root = ModelRepository.Instance.GetModels<RootFolder>().First();

            #region Setup traits

            var traitTemplates = ModelGenerator.Make<TraitTemplatesFolder>(root, aFolder =>
                                                                     {
                                                                         aFolder.DisplayName = "ZenreLio.General.ModelCustomization.TraitTemplatesFolder._Self_.Caption";
                                                                     });
            root.DoInCustodianMode(parent => parent.Children.Add(traitTemplates));
            Custodians.Instance.ActivateModel(traitTemplates);

            #endregion

            #region NumberTraitsFolder
            // Trait typed folders differ from model typed folders: instead of a single ModelType,
            // they hold a TraitTypes list filled by AddRange inside custodian mode.
            var numberTraitTemplates = ModelGenerator.Make<TraitTemplatesTypedFolder>(traitTemplates, aFolder =>
                                                                     {
                                                                         aFolder.DisplayName = "ZenreLio.General.ModelCustomization.TraitTemplatesTypedFolder._Self_Number_.Caption";
                                                                         aFolder.Id = TraitTemplatesTypedFolder.sIdNumberTraits;
                                                                         aFolder.SystemName = TraitTemplatesTypedFolder.TraitTemplatesTypedFolderNumberTraitsSystemName;
                                                                         // The number folder allows exactly one trait type.
                                                                         aFolder.DoInCustodianMode(obj => obj.TraitTypes.AddRange(new[]{NumberTraitTemplate.StaticTypeInfo}));
                                                                     });

            traitTemplates.DoInCustodianMode(parent => parent.Children.Add(numberTraitTemplates));
            Custodians.Instance.ActivateModel(numberTraitTemplates);
            #endregion

            #region BooleanTraitsFolder

            var booleanTraitTemplates = ModelGenerator.Make<TraitTemplatesTypedFolder>(traitTemplates, aFolder =>
                                                                      {
                                                                          aFolder.DisplayName = "ZenreLio.General.ModelCustomization.TraitTemplatesTypedFolder._Self_Boolean_.Caption";
                                                                          aFolder.Id = TraitTemplatesTypedFolder.sIdBooleanTraits;
                                                                          aFolder.SystemName = TraitTemplatesTypedFolder.TraitTemplatesTypedFolderBooleanTraitsSystemName;
                                                                          // The boolean folder also allows a single type.
                                                                          aFolder.DoInCustodianMode(obj => obj.TraitTypes.AddRange(new[] {BooleanTraitTemplate.StaticTypeInfo}));
                                                                      });
            traitTemplates.DoInCustodianMode(parent => parent.Children.Add(booleanTraitTemplates));
            Custodians.Instance.ActivateModel(booleanTraitTemplates);

            #endregion

            #region TextTraitsFolder

            var textTraitTemplates = ModelGenerator.Make<TraitTemplatesTypedFolder>(traitTemplates, aFolder =>
                                                                   {
                                                                       aFolder.DisplayName = "ZenreLio.General.ModelCustomization.TraitTemplatesTypedFolder._Self_Text_.Caption";
                                                                       aFolder.Id = TraitTemplatesTypedFolder.sIdTextTraits;
                                                                       aFolder.SystemName = TraitTemplatesTypedFolder.TraitTemplatesTypedFolderTextTraitsSystemName;
                                                                       // Text traits come in three sizes, short, medium and
                                                                       // large, all grouped in this one folder.
                                                                       aFolder.DoInCustodianMode(obj => obj.TraitTypes.AddRange(new[]{ShortTextTraitTemplate.StaticTypeInfo, MediumTextTraitTemplate.StaticTypeInfo, LargeTextTraitTemplate.StaticTypeInfo}));
                                                                   });

            traitTemplates.DoInCustodianMode(parent => parent.Children.Add(textTraitTemplates));
            Custodians.Instance.ActivateModel(textTraitTemplates);
            #endregion

            #region EnumTraitsFolder

            var enumTraitTemplates = ModelGenerator.Make<TraitTemplatesTypedFolder>(traitTemplates, aFolder =>
                                                                   {
                                                                       aFolder.DisplayName = "ZenreLio.General.ModelCustomization.TraitTemplatesTypedFolder._Self_Enum_.Caption";
                                                                       aFolder.Id = TraitTemplatesTypedFolder.sIdEnumTraits;
                                                                       aFolder.SystemName = TraitTemplatesTypedFolder.TraitTemplatesTypedFolderEnumTraitsSystemName;
                                                                       // The enum folder allows one type.
                                                                       aFolder.DoInCustodianMode(obj => obj.TraitTypes.AddRange(new[]{ EnumTraitTemplate.StaticTypeInfo}));
                                                                   });

            traitTemplates.DoInCustodianMode(parent => parent.Children.Add(enumTraitTemplates));
            Custodians.Instance.ActivateModel(enumTraitTemplates);
            #endregion

            #region ReferencesFolder

            var referenceTraitTemplates = ModelGenerator.Make<TraitTemplatesTypedFolder>(traitTemplates, aFolder =>
                                                                      {
                                                                          aFolder.DisplayName = "ZenreLio.General.ModelCustomization.TraitTemplatesTypedFolder._Self_Reference_.Caption";
                                                                          aFolder.Id = TraitTemplatesTypedFolder.sIdReferenceTraits;
                                                                          aFolder.SystemName = TraitTemplatesTypedFolder.TraitTemplatesTypedFolderReferenceTraitsSystemName;
                                                                          // Reference traits start with two types, slot and
                                                                          // strip. Step 6 appends a third, the query reference
                                                                          // strip.
                                                                          aFolder.DoInCustodianMode(obj => obj.TraitTypes.AddRange(new[]{ReferenceSlotTraitTemplate.StaticTypeInfo, ReferenceStripTraitTemplate.StaticTypeInfo}));
                                                                      });

            traitTemplates.DoInCustodianMode(parent => parent.Children.Add(referenceTraitTemplates));
            Custodians.Instance.ActivateModel(referenceTraitTemplates);

            #endregion
        }

        /// <summary>
        /// Adds seven typed template folders to the first ModelTemplatesFolder: asset, zone, path,
        /// spot, link, hub and jump. Nothing is checked before creating them, so each call adds all
        /// seven again.
        /// </summary>
        public static void SetupProjectForModelCustomization3()
        {
            // First() throws when no ModelTemplatesFolder exists;
            // SetupProjectForModelCustomization is what creates it.
            var root = ModelRepository.Instance.GetModels<ModelTemplatesFolder>().First();

            #region Setup AssetModelTemplatesTypedFolder

            var assetModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                       {
                                                                           aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Asset_.Caption";
                                                                           aFolder.Id = ModelTemplatesTypedFolder.sIdAssets;
                                                                           aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderAssetsSystemName;
                                                                           aFolder.DoInCustodianMode(obj => obj.ModelType = Asset.StaticTypeInfo);
                                                                       });

            root.DoInCustodianMode(parent => parent.Children.Add(assetModelTemplates));
            Custodians.Instance.ActivateModel(assetModelTemplates);

            #endregion

            #region Setup ZoneModelTemplatesTypedFolder

            // The zone, path, spot, link, hub and jump folders that follow differ only in caption
            // key, Id, SystemName and ModelType.
            var zoneModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                       {
                                                                           aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Zone_.Caption";
                                                                           aFolder.Id = ModelTemplatesTypedFolder.sIdZones;
                                                                           aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderZonesSystemName;
                                                                           aFolder.DoInCustodianMode(obj => obj.ModelType = Zone.StaticTypeInfo);
                                                                       });

            root.DoInCustodianMode(parent => parent.Children.Add(zoneModelTemplates));
            Custodians.Instance.ActivateModel(zoneModelTemplates);

            #endregion


            #region Setup PathModelTemplatesTypedFolder

            var pathModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                                                   {
                                                                                                       aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Path_.Caption";
                                                                                                       aFolder.Id = ModelTemplatesTypedFolder.sIdPaths;
                                                                                                       aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderPathsSystemName;
                                                                                                       aFolder.DoInCustodianMode(obj => obj.ModelType = Path.StaticTypeInfo);
                                                                                                   });

            root.DoInCustodianMode(parent => parent.Children.Add(pathModelTemplates));
            Custodians.Instance.ActivateModel(pathModelTemplates);

            #endregion

            #region Setup SpotModelTemplatesTypedFolder

            var spotModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                       {
                                                                           aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Spot_.Caption";
                                                                           aFolder.Id = ModelTemplatesTypedFolder.sIdSpots;
                                                                           aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderSpotsSystemName;
                                                                           aFolder.DoInCustodianMode(obj => obj.ModelType = Spot.StaticTypeInfo);
                                                                       });

            root.DoInCustodianMode(parent => parent.Children.Add(spotModelTemplates));
            Custodians.Instance.ActivateModel(spotModelTemplates);

            #endregion

            #region Setup LinkModelTemplatesTypedFolder

            var linkModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                       {
                                                                           aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Link_.Caption";
                                                                           aFolder.Id = ModelTemplatesTypedFolder.sIdLinks;
                                                                           aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderLinksSystemName;
                                                                           aFolder.DoInCustodianMode(obj => obj.ModelType = Link.StaticTypeInfo);
                                                                       });

            root.DoInCustodianMode(parent => parent.Children.Add(linkModelTemplates));
            Custodians.Instance.ActivateModel(linkModelTemplates);
            #endregion

            #region Setup HubTemplatesTypedFolder

            // The hub and jump folders complete the set of seven added in this method.
            var hubModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                       {
                                                                           aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Hub_.Caption";
                                                                           aFolder.Id = ModelTemplatesTypedFolder.sIdHubs;
                                                                           aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderHubsSystemName;
                                                                           aFolder.DoInCustodianMode(obj => obj.ModelType = Hub.StaticTypeInfo);
                                                                       });

            root.DoInCustodianMode(parent => parent.Children.Add(hubModelTemplates));
            Custodians.Instance.ActivateModel(hubModelTemplates);

            #endregion
            #region Setup JumpModelTemplatesTypedFolder

            var jumpModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                       {
                                                                           aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Jump_.Caption";
                                                                           aFolder.Id = ModelTemplatesTypedFolder.sIdJumps;
                                                                           aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderJumpsSystemName;
                                                                           aFolder.DoInCustodianMode(obj => obj.ModelType = Jump.StaticTypeInfo);
                                                                       });

            root.DoInCustodianMode(parent => parent.Children.Add(jumpModelTemplates));
            Custodians.Instance.ActivateModel(jumpModelTemplates);

            #endregion
        }

        /// <summary>
        /// Adds one typed folder for note templates. Its Id and SystemName are the notes constants,
        /// while its ModelType is Document.StaticTypeInfo.
        /// </summary>
        public static void SetupProjectForModelCustomization4()
        {
            var root = ModelRepository.Instance.GetModels<ModelTemplatesFolder>().First();

            #region Setup NoteModelTemplatesTypedFolder

            var noteModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                      {
                                                                          aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Note_.Caption";
                                                                          aFolder.Id = ModelTemplatesTypedFolder.sIdNotes;
                                                                          aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderNotesSystemName;
                                                                          aFolder.DoInCustodianMode(obj => obj.ModelType = Document.StaticTypeInfo);
                                                                      });

            root.DoInCustodianMode(parent => parent.Children.Add(noteModelTemplates));
            Custodians.Instance.ActivateModel(noteModelTemplates);

            #endregion

        }

        /// <summary>
        /// Adds the text-object typed folder under the first ModelTemplatesFolder. The folder is
        /// made on every call, whatever the repository lookup below returns.
        /// </summary>
        public static void SetupProjectForModelCustomization5()
        {
            var root = ModelRepository.Instance.GetModels<ModelTemplatesFolder>().First();

            #region Setup TextObjectModelTemplatesTypedFolder

            var modelrepository = ModelRepository.Instance;

            var textObjectModelTemplatesCandidate = modelrepository.GetModel(ModelTemplatesTypedFolder.sIdTextObjects);
            if (textObjectModelTemplatesCandidate != null)
            {
                textObjectModelTemplatesCandidate = modelrepository.GetModel(ModelTemplatesTypedFolder.sIdTextObjects);
            }

            // Built like the other typed folders, with TextObject as its ModelType and
            // sIdTextObjects as its Id.
            var textObjectModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                            {
                                                                                aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_TextObject_.Caption";
                                                                                aFolder.Id = ModelTemplatesTypedFolder.sIdTextObjects;
                                                                                aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderTextObjectsSystemName;
                                                                                aFolder.DoInCustodianMode(obj => obj.ModelType = TextObject.StaticTypeInfo);
                                                                            });

            root.DoInCustodianMode(parent => parent.Children.Add(textObjectModelTemplates));
            Custodians.Instance.ActivateModel(textObjectModelTemplates);

            #endregion
        }

        /// <summary>
        /// Adds QueryReferenceStripTraitTemplate to the reference trait folder. If the repository
        /// has no folder with sIdReferenceTraits, it first builds the trait tree through
        /// SetupProjectForModelCustomization2.
        /// </summary>
        public static void SetupProjectForModelCustomization6()
        {
            var referencefolder = ModelRepository.Instance.GetModel<TraitTemplatesTypedFolder>(TraitTemplatesTypedFolder.sIdReferenceTraits);
            if (referencefolder == null)
            {
                // The fallback passes the current project interface cast with as, which yields
                // null instead of throwing when the interface is not a Project.
                SetupProjectForModelCustomization2(RootModel.Instance.CurrentProjectInterface as Project);
            }

            // Looked up again because the first result was null on the fallback path. On the
            // normal path this finds the same folder as before.
            referencefolder = ModelRepository.Instance.GetModel<TraitTemplatesTypedFolder>(TraitTemplatesTypedFolder.sIdReferenceTraits);
            // After this line the reference folder lists three types: slot, strip and query strip.
            referencefolder.TraitTypes.Add(QueryReferenceStripTraitTemplate.StaticTypeInfo);
        }

        /// <summary>
        /// Adds location-text and location-image typed folders under the first
        /// ModelTemplatesFolder, then runs the global-variable setup. Returns the project it was
        /// given, unchanged as a reference.
        /// </summary>
        public static Project SetupProjectForModelCustomization7(Project aProject)
        {
            #region Setup LocationTextModelTemplatesTypedFolder

            var root = ModelRepository.Instance.GetModels<ModelTemplatesFolder>().First();
            // Both folders in this method go under the single root fetched on the previous line.
            var locationTextsModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                            {
                                                                                aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_LocationText_.Caption";
                                                                                aFolder.Id = ModelTemplatesTypedFolder.sIdLocationTexts;
                                                                                aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderLocationTextsSystemName;
                                                                                aFolder.DoInCustodianMode(obj => obj.ModelType = LocationText.StaticTypeInfo);
                                                                            });

            root.DoInCustodianMode(parent => parent.Children.Add(locationTextsModelTemplates));
            Custodians.Instance.ActivateModel(locationTextsModelTemplates);

            #endregion
            #region Setup LocationImageModelTemplatesTypedFolder

            // Image counterpart of the location-text folder, differing only in caption key, Id,
            // SystemName and ModelType.
            var locationImagesModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(root, aFolder =>
                                                                            {
                                                                                aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_LocationImage_.Caption";
                                                                                aFolder.Id = ModelTemplatesTypedFolder.sIdLocationImages;
                                                                                aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderLocationImagesSystemName;
                                                                                aFolder.DoInCustodianMode(obj => obj.ModelType = LocationImage.StaticTypeInfo);
                                                                            });

            root.DoInCustodianMode(parent => parent.Children.Add(locationImagesModelTemplates));
            Custodians.Instance.ActivateModel(locationImagesModelTemplates);

            #endregion
            #region Setup GlobalVariablesFolder

            // Because of this call, a project set up through this method alone also gets the
            // global-variables folder, the script trait folder and the condition and outcome
            // folders.
            SetupProjectForGlobalVariablesAndIntroduceScriptTypedFolder(aProject);

            #endregion

            return aProject;
        }

        #endregion

        /// <summary>
        /// Creates the notes folder directly under the project and returns it. There is no
        /// existence check, so each call adds another notes folder.
        /// </summary>
        public static NotesFolder SetupProjectForNotes(Project aProject)
        {
            #region Setup NotesTreeFolder

            var notes = ModelGenerator.Make<NotesFolder>(aProject, aFolder =>
                                          {
                                              aFolder.DisplayName = "ZenreLio.Notes.NotesFolder._Self_.Caption";                                              
                                          });

            aProject.DoInCustodianMode(project => project.Children.Add(notes));
            Custodians.Instance.ActivateModel(notes);

            #endregion
            return notes;
        }

        /// <summary>
        /// Same as the notes step, for the journeys folder.
        /// </summary>
        public static JourneysFolder SetupProjectForJourneys(Project aProject)
        {
            #region Setup JourneysTreeFolder

            var journeys = ModelGenerator.Make<JourneysFolder>(aProject, aFolder =>
                                          {
                                              aFolder.DisplayName = "ZenreLio.Journeys.JourneysFolder._Self_.Caption";
                                          });

            aProject.DoInCustodianMode(project => project.Children.Add(journeys));
            Custodians.Instance.ActivateModel(journeys);

            #endregion
            return journeys;
        }

        /// <summary>
        /// Creates the project-settings folder with four children, in this order: general,
        /// journeys, location and flow. aConversion is passed unchanged to the location step and
        /// negated to the flow step. For example, aConversion false (a new project) gives the flow
        /// settings BuiltInScriptSupport true, and a conversion gives false.
        /// </summary>
        public static ProjectSettingsFolder SetupProjectForProjectSettings(Project aProject, bool aConversion)
        {
            #region Setup ProjectSettingsRootFolder

            var settingsRoot = ModelGenerator.Make<ProjectSettingsFolder>(aProject, aFolder =>
                                          {
                                              aFolder.DisplayName = "ZenreLio.General.ProjectSettings.ProjectSettingsFolder._Self_.Caption";
                                          });

            aProject.DoInCustodianMode(project => project.Children.Add(settingsRoot));
            Custodians.Instance.ActivateModel(settingsRoot);

            #region ProjectSettingsGeneralFolder

            // Each settings child is attached to settingsRoot rather than to the project, and is
            // activated after the add, like the folders.
            var generalSettings = ModelGenerator.Make<ProjectSettingsGeneral>(settingsRoot, aFolder =>
                                                                                          {
                                                                                              aFolder.DisplayName = "ZenreLio.General.ProjectSettings.ProjectSettingsGeneral._Self_.Caption";
                                                                                          });

            settingsRoot.DoInCustodianMode(mdl => mdl.Children.Add(generalSettings));
            Custodians.Instance.ActivateModel(generalSettings);

            #endregion

            #region ProjectSettingsJourneysFolder

            var journeySettings = ModelGenerator.Make<ProjectSettingsJourneys>(settingsRoot, aFolder =>
                                    {
                                        aFolder.DisplayName = "ZenreLio.Journeys.ProjectSettingsJourneys._Self_.Caption";
                                    });

            settingsRoot.DoInCustodianMode(mdl => mdl.Children.Add(journeySettings));
            Custodians.Instance.ActivateModel(journeySettings);

            #endregion

            // Location and flow are added through public helpers, which other callers can also use
            // on an existing settings folder.
            AddProjectSettingsLocation(settingsRoot, aConversion);

            // Negated: SetupProject passes aConversion false, so true arrives here.
            AddProjectSettingsFlow(settingsRoot, !aConversion);
          
            #endregion

            return settingsRoot;
        }

        /// <summary>
        /// Adds one location settings child to the given settings folder on each call, with no
        /// existence check.
        /// </summary>
        public static void AddProjectSettingsLocation(ProjectSettingsFolder aSettingsRoot, bool aIsConversion)
        {

            #region ProjectSettingsLocationFolder
            var locationSettings = ModelGenerator.Make<ProjectSettingsLocation>(aSettingsRoot, aFolder =>
            {
                aFolder.DisplayName = "ZenreLio.Worlds.ProjectSettingsLocation._Self_.Caption";
            });

            aSettingsRoot.DoInCustodianMode(mdl => mdl.Children.Add(locationSettings));
            Custodians.Instance.ActivateModel(locationSettings);

            #endregion

        }

        /// <summary>
        /// Adds a flow settings child whose BuiltInScriptSupport is copied from the argument. The
        /// default, false, differs from what SetupProjectForProjectSettings passes for a new
        /// project, which is true.
        /// </summary>
        public static void AddProjectSettingsFlow(ProjectSettingsFolder aSettingsRoot, bool aEnabledScriptSupport = false)
        {
            #region ProjectSettingsFlowFolder
            var flowSettings = ModelGenerator.Make<ProjectSettingsFlow>(aSettingsRoot, aFolder =>
            {
                aFolder.DisplayName = "ZenreLio.Journeys.ProjectSettingsFlow._Self_.Caption";
                aFolder.BuiltInScriptSupport = aEnabledScriptSupport;
            });

            aSettingsRoot.DoInCustodianMode(mdl => mdl.Children.Add(flowSettings));
            Custodians.Instance.ActivateModel(flowSettings);

            #endregion
        }

        /// <summary>
        /// Ensures four things exist: the global-variables folder, the script trait typed folder,
        /// and the condition and outcome typed template folders. Each is made only when the
        /// repository has no model with its Id. Both the TraitTemplatesFolder and the
        /// ModelTemplatesFolder must already exist, since they are fetched with First(). Returns
        /// the global-variables folder, either the one found or the one just made.
        /// </summary>
        public static GlobalVariablesFolder SetupProjectForGlobalVariablesAndIntroduceScriptTypedFolder(Project aProject)
        {

            var modelrepository = ModelRepository.Instance;

            // Check if the associated elements already exist
            var globalVariables = modelrepository.GetModel<GlobalVariablesFolder>(GlobalVariablesFolder.sId);
            // Only a missing folder is made and attached; an existing one is returned as found,
            // without being added to Children again.
            if (globalVariables == null)
            {
                globalVariables = ModelGenerator.Make<GlobalVariablesFolder>(aProject, aFolder =>
                {
                    aFolder.DisplayName = "ZenreLio.Scripting.GlobalVariablesFolder._Self_.Caption";
                });

                aProject.DoInCustodianMode(project => project.Children.Add(globalVariables));
                Custodians.Instance.ActivateModel(globalVariables);
            }


            // Throws InvalidOperationException via First() if SetupProjectForModelCustomization2
            // has not run.
            var root = ModelRepository.Instance.GetModels<TraitTemplatesFolder>().First();

            // The untyped GetModel checks only the Id, so any model holding the script-trait Id,
            // of whatever type, counts as already present.
            if (modelrepository.GetModel(TraitTemplatesTypedFolder.sIdScriptTraits) == null)
            {
                var scriptTraitTemplates = ModelGenerator.Make<TraitTemplatesTypedFolder>(root, aFolder =>
                {
                    aFolder.DisplayName = "ZenreLio.General.ModelCustomization.TraitTemplatesTypedFolder._Self_Script_.Caption";
                    aFolder.Id = TraitTemplatesTypedFolder.sIdScriptTraits;
                    aFolder.SystemName = TraitTemplatesTypedFolder.TraitTemplatesTypedFolderScriptTraitsSystemName;
                    // Script traits come in three sizes, matching the short, medium and large
                    // layout of the text trait folder.
                    aFolder.DoInCustodianMode(obj => obj.TraitTypes.AddRange(new[] { ShortScriptTraitTemplate.StaticTypeInfo, MediumScriptTraitTemplate.StaticTypeInfo, LargeScriptTraitTemplate.StaticTypeInfo }));
                });

                root.DoInCustodianMode(parent => parent.Children.Add(scriptTraitTemplates));
                Custodians.Instance.ActivateModel(scriptTraitTemplates);
            }

            // This fetch runs before the two checks below, so a ModelTemplatesFolder must exist
            // even when both the condition and outcome folders are already present.
            var rootModelTemplates = ModelRepository.Instance.GetModels<ModelTemplatesFolder>().First();

            // Check if the associated elements already exist

            if (modelrepository.GetModel(ModelTemplatesTypedFolder.sIdConditions) == null)
            {
                var conditionModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(rootModelTemplates, aFolder =>
                {
                    aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Condition_.Caption";
                    aFolder.Id = ModelTemplatesTypedFolder.sIdConditions;
                    aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderConditionsSystemName;
                    aFolder.DoInCustodianMode(obj => obj.ModelType = Condition.StaticTypeInfo);
                });

                rootModelTemplates.DoInCustodianMode(parent => parent.Children.Add(conditionModelTemplates));
                Custodians.Instance.ActivateModel(conditionModelTemplates);
            }

            // Checked separately from conditions, so a project that has only one of the two
            // folders gets the missing one.
            if (modelrepository.GetModel(ModelTemplatesTypedFolder.sIdOutcomes) == null)
            {
                var outcomeModelTemplates = ModelGenerator.Make<ModelTemplatesTypedFolder>(rootModelTemplates, aFolder =>
                {
                    aFolder.DisplayName = "ZenreLio.General.ModelCustomization.ModelTemplatesTypedFolder._Self_Outcome_.Caption";
                    aFolder.Id = ModelTemplatesTypedFolder.sIdOutcomes;
                    aFolder.SystemName = ModelTemplatesTypedFolder.ModelTemplatesTypedFolderOutcomesSystemName;
                    aFolder.DoInCustodianMode(obj => obj.ModelType = Outcome.StaticTypeInfo);
                });

                rootModelTemplates.DoInCustodianMode(parent => parent.Children.Add(outcomeModelTemplates));
                Custodians.Instance.ActivateModel(outcomeModelTemplates);
            }
            // Either the folder found by the first lookup or the one made in this call.
            return globalVariables;
        }



        #endregion
    }
}
