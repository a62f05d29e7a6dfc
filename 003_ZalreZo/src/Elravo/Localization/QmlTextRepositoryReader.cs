/*
 * Loads localized texts from a definition file and the text package files it lists.
 * ParseDefinition clears the repository, registers the languages and collects package files with
 * their priorities. ReadPackages then loads those packages step by step, by priority.
 * ParseDefinition must run before ReadPackages, because mPackages and mLastPriority carry state
 * between the two. Each package's TextDefinition entries are merged into the repository under keys
 * built from namespaces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using ZalreZo.Localization;
using ZalreZo.Manifests;
using ZalreZo.Qml;
using ZalreZo.StaticUtils;

namespace Elravo.Localization
{
    public class QmlTextRepositoryReader : TextRepositoryReader
    {
        /// <summary>
        /// Parsed definition document. It is loaded once in the constructor and re-read by every
        /// ParseDefinition call.
        /// </summary>
        private readonly QmlElementNode mDefinition;
        private readonly List<PackageEntry> mPackages;
        private readonly string mBasePath;
        /// <summary>
        /// Highest priority limit already passed to ReadPackages. ParseDefinition resets it to
        /// int.MinValue so the next ReadPackages call reads every package up to its limit.
        /// </summary>
        private int mLastPriority;

        public QmlTextRepositoryReader(ApplicationTextRepository aRepository, string aDefinitionFilename)
            : base(aRepository)
        {
            mDefinition = QmlDocument.CreateFromFile(aDefinitionFilename);
            // Directory of the definition file. A package Source that is not absolute is resolved
            // against it by simple string concatenation.
            mBasePath = FileUtils.CleanPath(FileUtils.GetPath(aDefinitionFilename));
            mPackages = new List<PackageEntry>();
        }

        #region General

        /// <summary>
        /// Languages are parsed before packages, and the repository is cleared first, so a repeated
        /// call starts from an empty repository.
        /// </summary>
        public override void ParseDefinition()
        {
            mRepository.Clear();
            ParseLanguageDefinitions();
            ParsePackages();
            mLastPriority = int.MinValue;
        }

        private void ParsePackages()
        {
            mPackages.Clear();
            QmlNodeList lPackages = mDefinition.SelectNodes("TextRepositoryDefinition/TextPackages/TextPackage");
            foreach (QmlElementNode lPackage in lPackages)
            {
                string lSource = lPackage.Attributes["Source"];
                // A package without a Priority attribute gets priority 0.
                int lPriority = lPackage.GetOptionalAttributeAsInt("Priority", 0);
                if (!FileUtils.IsAbsolutePath(lSource))
                {
                    lSource = mBasePath + lSource;
                }

                DirectoryInfo lInfo = new DirectoryInfo(FileUtils.GetPath(lSource));
                // The filename part of Source is used as a search pattern in its directory. A
                // wildcard can therefore match several files, and each one gets the same priority.
                FileInfo[] lFiles = lInfo.GetFiles(FileUtils.GetFilename(lSource));

                foreach (FileInfo lFile in lFiles)
                {
                    bool lAlreadyKnown = false;
                    // A file already matched by an earlier TextPackage element is skipped, so it
                    // keeps the priority it got first.
                    foreach (PackageEntry lKnown in mPackages)
                    {
                        if (lKnown.Source == lFile.FullName)
                        {
                            //already there (existed in file system more than once)
                            lAlreadyKnown = true;
                            break;
                        }
                    }
                    if (lAlreadyKnown)
                    {
                        continue;
                    }
                    mPackages.Add(new PackageEntry(lFile.FullName, lPriority));
                }
            }
            // The list is sorted with PackageEntry's own ordering before any ReadPackages call.
            mPackages.Sort();
        }

        private void ParseLanguageDefinitions()
        {
            bool lDefaultFound = false;
            QmlNodeList lList = mDefinition.SelectNodes("TextRepositoryDefinition/Languages/Language");
            foreach (QmlElementNode lNode in lList)
            {
                string lName = lNode.Attributes["Name"];
                // Full is compared after ToLower, so "TRUE" and "True" count as true, just like
                // "1".
                string lFullString = (lNode.Attributes["Full"] ?? string.Empty).ToLower();
                string lFallback = lNode.GetOptionalAttribute("FallbackLanguage");
                // elravo:draft3 has an additional attribute for community languages
                bool lCommunity = lNode.Attributes["Community", false];
                CultureInfo lCultureInfo;
                try
                {
                    lCultureInfo = CultureInfo.GetCultureInfo(lName);
                }
                catch (ArgumentException)
                {
                    // A name that CultureInfo rejects is logged as a warning and the language is
                    // left out entirely, including its fallback.
                    ApplicationManifest.GetLogger().Warning("{0} is not a valid language, skipped", lName);
                    continue;
                }

                bool lIsFull = (lFullString == "true") || (lFullString == "1");
                mRepository.Setup.AddLanguage(lCultureInfo, lIsFull, lCommunity);

                // Only the first full language becomes the default and current culture. Later full
                // languages are registered but do not change either.
                if (lIsFull && !lDefaultFound)
                {
                    mRepository.Setup.SetDefaultCulture(lCultureInfo);
                    mRepository.SetCulture(lCultureInfo);
                    lDefaultFound = true;
                }

                if (lFallback != null)
                {
                    mRepository.Setup.SetLanguageFallback(lCultureInfo, CultureInfo.GetCultureInfo(lFallback));
                }
            }
        }

        /// <summary>
        /// Reads only packages whose priority lies above mLastPriority and at or below
        /// aUpToPriority. For example, ReadPackages(10) reads priorities up to 10, a later
        /// ReadPackages(20) adds 11 to 20, and ReadPackages(5) after that reads nothing while
        /// mLastPriority stays 20 because of Math.Max.
        /// </summary>
        public override void ReadPackages(int aUpToPriority)
        {
            foreach (var lPackage in mPackages)
            {
                if (lPackage.Priority <= mLastPriority)
                {
                    continue;
                }
                if (lPackage.Priority > aUpToPriority)
                {
                    continue;
                }
                ReadTextPackage(lPackage.Source, "TextPackage");
            }
            mLastPriority = Math.Max(mLastPriority, aUpToPriority);
        }

        private void ReadTextPackage(QmlDocument aQmlDocument, string aQmlRootPath)
        {
            aQmlRootPath = aQmlRootPath ?? string.Empty;

            //TextPackage-Attributes
            QmlElementNode lTextPackage = aQmlDocument.SelectSingleNode(aQmlRootPath);
            string lBaseNamespace = lTextPackage.Attributes["BaseNamespace", string.Empty];
            if (!string.IsNullOrEmpty(lBaseNamespace))
            {
                // BaseNamespace is made to end with a dot so keys join as namespace plus key.
                if (!lBaseNamespace.EndsWith("."))
                {
                    lBaseNamespace += ".";
                }
            }

            QmlNodeList lCategories = aQmlDocument.SelectNodes(aQmlRootPath + "/Category");
            foreach (QmlElementNode lCategory in lCategories)
            {
                string lCategoryName = lCategory.Attributes["Name"];
                string lCategoryNS = lCategory.Attributes["Namespace", lBaseNamespace];
                // A namespace starting with a dot is relative to the base. With base "App." and
                // Namespace ".Ui", the result is "App.Ui", which then becomes "App.Ui.".
                if (lCategoryNS.StartsWith("."))
                {
                    lCategoryNS = lBaseNamespace + lCategoryNS.Substring(1);
                }
                if (!string.IsNullOrEmpty(lCategoryNS))
                {
                    if (!lCategoryNS.EndsWith("."))
                    {
                        lCategoryNS += ".";
                    }
                }

                QmlNodeList lEntries = lCategory.SelectNodes("TextDefinition");
                foreach (QmlElementNode lEntry in lEntries)
                {
                    bool lNewEntry = false;

                    string lEntryKey = lEntry.Attributes["Key"];
                    // An existing entry is looked up with null as the default. A later package
                    // therefore overwrites the per-language strings of an earlier one instead of
                    // creating a duplicate key.
                    MultiLanguageText lMLText = mRepository[lCategoryNS + lEntryKey, null];
                    if (lMLText == null)
                    {
                        lMLText = new MultiLanguageText();
                        lMLText.UsageContext = null;
                        lMLText.Key = lCategoryNS + lEntryKey;
                        lNewEntry = true;
                    }

                    // The Unused flag is overwritten by every package that defines this key.
                    lMLText.SupposedlyUnused = lEntry.Attributes["Unused", false];

                    foreach (QmlNode lSubNode in lEntry.Nodes)
                    {
                        if (lSubNode is QmlElementNode)
                        {
                            QmlElementNode lEl = lSubNode as QmlElementNode;
                            if (lEl.TagName == "Text")
                            {
                                string lCulture = lEl.Attributes["Lang"];
                                string lText = lEl.InnerText;
                                // Strings are stored by the LCID of the Lang culture.
                                lMLText.SetString(CultureInfo.GetCultureInfo(lCulture).LCID, lText);
                            }
                            else
                            {
                                if (lEl.TagName == "Context")
                                {
                                    // A context is kept only when the entry is created here, so a
                                    // later package cannot replace it.
                                    if (lNewEntry && PreserveContext)
                                    {
                                        lMLText.UsageContext = lEl.InnerText;
                                    }
                                }
                            }
                        }
                    }

                    // Entries that already exist were changed in place and need no Add.
                    if (lNewEntry)
                    {
                        mRepository.Add(lMLText);
                    }
                }
            }
        }

        private void ReadTextPackage(string aFilename, string aQmlRootPath)
        {
            // A package file that no longer exists is skipped without any log message.
            if (File.Exists(aFilename))
            {
                ApplicationManifest.GetLogger().Trace("Loading Textpackage from file: \'{0}\'", aFilename);

                // Comments, processing instructions and whitespace are dropped, so InnerText and
                // child-node loops see only element content.
                XmlReaderSettings lReaderSettings = new XmlReaderSettings { CloseInput = true, IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true };
                QmlDocument lTextpackage = QmlDocument.CreateFromFile(aFilename, lReaderSettings);
                ReadTextPackage(lTextpackage, aQmlRootPath);
            }
        }

        #endregion
    }
}
