/*
 * Stores application settings in an XML file named after the application, inside the configured
 * folder, and plugs into the .NET settings system as its provider. The Config property loads the
 * document the first time it is used and then caches it, so reads and writes work on one in-memory
 * document. If loading fails, Config starts a new document with an empty settings root instead.
 * Reads look up each property's setting element and return its value child, falling back to the
 * property's default when the lookup throws. Writes update or create that element and then save
 * the whole file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;

public class CustomSettingsProvider : SettingsProvider {      
    #region Overrides
  
    /// <summary>
    /// The path is fixed once per instance: the config folder joined with the application name plus
    /// ".cfg".
    /// </summary>
    private readonly string _configFile = Path.Combine(FormGen.FS.ConfigFolder, FormGen.FS.AppName + ".cfg");
    private const string SettingsRoot = "settings";
     
    /// <summary>
    /// The incoming name is ignored, and the base class is initialised with ApplicationName.
    /// </summary>
    public override void Initialize(string name, System.Collections.Specialized.NameValueCollection config) { 
        base.Initialize(ApplicationName, config);
    }

    public override string ApplicationName {
        get { return FormGen.FS.AppName; }
        // Assignments are discarded, so the name always comes from FS.AppName.
        set { }
    }     

    public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection) {
        SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
        SettingsPropertyValue value;
        foreach (SettingsProperty property in collection) {
            value = new SettingsPropertyValue(property);
            // IsDirty is set to false so that freshly loaded values are not treated as changes.
            value.IsDirty = false;
            value.SerializedValue = GetSerializedValue(property);
            values.Add(value);
        }  
        return values;
    }   
 
    /// <summary>
    /// Every value in the collection is written back, not only the changed ones. The file is then
    /// saved once.
    /// </summary>
    public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection) { 
        foreach (SettingsPropertyValue prop in collection) 
            SetSetting(prop);
        try
        {
            Config.Save(_configFile);
        }
        catch (Exception) { } //ignore    
    }
   
    #endregion

    /// <summary>
    /// A nested value cannot carry its own XML declaration, so this exact declaration text is
    /// stripped before the value is set as InnerXml.
    /// </summary>
    private const string StringXmlDef = "<?xml version=\"1.0\" encoding=\"utf-16\"?>"; 
  
    private XmlDocument _config;
    private XmlDocument Config { 
        get {
            if (_config == null) {
                _config = new XmlDocument();
                // With no resolver, loading does not fetch external resources that the file refers
                // to.
                _config.XmlResolver = null;
                try {
                    _config.Load(_configFile);
                }
                catch (Exception) {
                    _config.AppendChild(_config.CreateXmlDeclaration("1.0", "utf-8", null));
                    _config.AppendChild(_config.CreateElement(SettingsRoot));
                }
            }
            return _config;
        }
    }
 
    private object GetSerializedValue(SettingsProperty property) {
        // The result stays an empty string when the element has no child or when SerializeAs is
        // neither String nor Xml, for example Binary.
        object value = string.Empty;
        try {
            // If no element matches, SelectSingleNode returns null and reading FirstChild throws.
            // The catch below handles that case.
            XmlNode node = Config.SelectSingleNode(string.Format("//setting[@name='{0}']", property.Name)).FirstChild; 
            if (node != null)
                switch (property.SerializeAs) {
                    case SettingsSerializeAs.String:
                        value = node.InnerText;
                        break;
                    case SettingsSerializeAs.Xml:
                        value = node.InnerXml;
                        break;
                }
        } catch (Exception) {
            // If DefaultValue is null, the result stays an empty string.
            if (property.DefaultValue != null) value = property.DefaultValue.ToString();
        }
        return value;
    }

    private void SetSetting(SettingsPropertyValue property) {
        XmlNode serializedValue = null;
        try {
            // A missing setting element throws here and leaves serializedValue null, so the else
            // branch creates one.
            serializedValue = Config.SelectSingleNode(string.Format("//setting[@name='{0}']", property.Name)).FirstChild; 
        } catch (Exception) { } //ignore

        if (serializedValue != null) {
            WriteProperty(serializedValue, property);
        }
        else {
            XmlNode root = Config.SelectSingleNode(SettingsRoot);
            // _config is non-null here because the Config getter ran inside the try above.
            XmlElement settingsEl = _config.CreateElement("setting");
            settingsEl.SetAttribute("name", property.Name);
            // The serializeAs attribute is only written to the file. Reading uses the property's
            // own SerializeAs, not this attribute.
            settingsEl.SetAttribute("serializeAs", property.Property.SerializeAs.ToString());
            root.AppendChild(settingsEl);
            XmlElement valueElement = _config.CreateElement("value");
            WriteProperty(valueElement, property);
            settingsEl.AppendChild(valueElement);
        } 
    }
 
    private void WriteProperty(XmlNode targetNode, SettingsPropertyValue property) {
        string data = property.SerializedValue.ToString();
        switch (property.Property.SerializeAs) {
            case SettingsSerializeAs.String:
                targetNode.InnerText = data;
                break;
            case SettingsSerializeAs.Xml:
                // For example, a value that starts with the utf-16 declaration followed by
                // <ArrayOfString> is stored as just the <ArrayOfString> element. Any other
                // declaration text is left in place.
                targetNode.InnerXml = data.Replace(StringXmlDef, string.Empty);
                break;
        }
    } 
}
