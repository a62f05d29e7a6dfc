using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using ZalreZo.Qml;

namespace ZalreZo.Settings
{
  /// <summary>
  /// Settings provider that keeps the user settings in a Qml document.
  /// </summary>
  public class QmlSettings : BaseSettings
  {
    #region Fields

    private QmlDocument mDoc;
    #endregion Fields

    #region Public properties

    /// <summary>
    /// Qml document containing all settings for the application.
    /// </summary>
    public QmlDocument Doc
    {
      get { return mDoc;  }
      set { mDoc = value; }
    }

    /// <summary>
    /// The full name of the settings file.
    /// </summary>
    public sealed override string FullFilename { get; set; }

    #endregion Public properties

    #region Constructors

    public QmlSettings(string pFullFilename, bool pForceLoading)
    {
      FullFilename = pFullFilename;
      XmlDocument xmlDoc = new XmlDocument();

      try
      {
        xmlDoc.Load(pFullFilename);
      }
      catch (Exception)
      {
        if(pForceLoading)
        {
          throw;
        }
      }
      
      Doc = QmlDocument.ToQml(xmlDoc);
    }

    #endregion Constructors

    #region Public methods

    /// <summary>
    /// Static method Create returns a SettingsProvider object.
    /// If the settings folder does not exist, it is created in the
    /// %USERPROFILE%\AppData\Roaming\%APP_NAME% folder, where APP_NAME is
    /// pAppDisplayName.
    /// </summary>
    /// <param name="pAppDisplayName">Menu entry name of the application that uses the settings.</param>
    /// <param name="pAppTechName">Technical name of the application that uses the settings.</param>
    public static QmlSettings Create(string pAppDisplayName, string pAppTechName)
    {
      string appDataPath         = AssembleAppDataPath(pAppDisplayName);
      string appSettingsFullFilename = AssembleAppSettingsFullFilename(appDataPath, pAppTechName);

      if (!Directory.Exists(appDataPath))
      {
        Directory.CreateDirectory(appDataPath);
      }

      return new QmlSettings(appSettingsFullFilename, false) {Doc = {WriteXmlDeclaration = true}};
    }

    /// <summary>
    /// Static method Load returns a SettingsProvider object.
    /// If the Settings XmlDocumnet file does not exist, null will be returned.
    /// </summary>
    /// <param name="pAppDisplayName">Menu entry name of the application that uses the settings.</param>
    /// <param name="pAppTechName">Technical name of the application that uses the settings.</param>
    public static QmlSettings Load(string pAppDisplayName, string pAppTechName)
    {
      QmlSettings lSettingsProvider = null;
      var lAppDataPath              = AssembleAppDataPath(pAppDisplayName);
      var lAppSettingsFullFilename  = AssembleAppSettingsFullFilename(lAppDataPath, pAppTechName);

      try
      {
        if(!File.Exists(lAppSettingsFullFilename))
        {
          return null;
        }

        lSettingsProvider = new QmlSettings(lAppSettingsFullFilename, true);
      }
      catch (Exception)
      {
        return null;
      }
      return lSettingsProvider;
    }

    /// <summary>
    /// Saves the Settings XmlDocument to an XML file in the chosen folder.
    /// </summary>
    public void Save()
    {
      var lWriter = new StreamWriter(FullFilename, false, Encoding.UTF8);
      Doc.WriteTo(lWriter, null);
      lWriter.Close();
    }

    /// <summary>
    /// Retrieves the textual value of the setting named by pKey from pSectionName
    /// If no setting named pKey is found within pSectionName, null is returned.
    /// </summary>
    /// <param name="pSectionName">The section to which the desired setting belongs.</param>
    /// <param name="pKey">The key for the setting to be retrieved.</param>
    /// <returns>A string that represents the setting value or null.</returns>
    public override string ReadValue(string pSectionName, string pKey)
    {
      var lSettingsSectionNode = Doc.SelectSingleNode(pSectionName);
      if (lSettingsSectionNode == null)
        return null;

      return lSettingsSectionNode.Attributes[pKey];
    }

    /// <summary>
    /// Writes/Replaces the name-value pair for a setting within a section.
    /// If the named section doesn't exist, nothing is written.
    /// </summary>
    /// <param name="pSectionName">The section to which the desired setting belongs.</param>
    /// <param name="pKey">The key for the setting to be written.</param>
    /// <param name="pValue">The new setting value, expressed as a string.</param>
    public override void WriteValue(string pSectionName, string pKey, string pValue)
    {
      var lSettingsSectionNode = Doc.SelectSingleNode(pSectionName);
      if (lSettingsSectionNode != null)
      {
        lSettingsSectionNode.Attributes.Add(pKey, pValue);
      }
    }
    #endregion Public methods

    #region Private methods

    private static string AssembleAppDataPath(string pAppDisplayName)
    {
      return (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + pAppDisplayName + @"\");
    }

    /// <summary>
    /// Assemble the full filename (filespec) for the XML settings file.
    /// </summary>
    /// <param name="pAppDataPath">Path to application's settings.</param>
    /// <param name="pAppTechName">Technical name of the application that uses the settings.</param>
    /// <returns>Settings XML document's full filename.</returns>
    private static string AssembleAppSettingsFullFilename(string pAppDataPath, string pAppTechName)
    {
      return (pAppDataPath + pAppTechName + ".qml");
    }
    #endregion Private methods
  }
}
