/*
 * Holds the model scale and motion mode and persists them as a small XML file in the local
 * application data folder, under a root element NorleZoOptions with child elements ModelScale and
 * MotionMode. Load reads the file only if it exists, and missing elements fall back to defaults.
 * Save writes both values, creating the folder if needed. ModelScale raises PropertyChanged when
 * set, MotionMode does not.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;

namespace NorleZo
{
    [Serializable]
    public class NorleZoOptions : INotifyPropertyChanged
    {
        public NorleZoOptions()
        {
        }

        public string S { get; set; }

        public string TTT { get; set; }

        /// <summary>
        /// Value used until Load finds a file with a ModelScale element.
        /// </summary>
        private double modelScale = 1.0;

        public Double ModelScale
        {
            get
            {
                return modelScale;
            }
            set
            {
                modelScale = value;
                // The element name equals the property name, so listeners bound to ModelScale are
                // notified.
                OnPropertyChanged(ModelScaleNodeName);
            }
        }

        private MotionMode motionMode = MotionMode.Simulator;

        public MotionMode MotionMode
        {
            get
            {
                return motionMode;
            }
            set
            {
                // No change notification is raised here; PropertiesControl reloads its combo box
                // from this value when it becomes visible.
                motionMode = value;
            }
        }

        /// <summary>
        /// Environment variables in it are expanded at each Load and Save.
        /// </summary>
        private String OptionsFilePathDefault = @"%LOCALAPPDATA%\Arinigma\NorleZo\NorlezoOptions.xml";

        public void Load()
        {
            string optionsFilePath = Environment.ExpandEnvironmentVariables(OptionsFilePathDefault);

            if (File.Exists(optionsFilePath))
            {
                Load(optionsFilePath);
            }
        }

        private const string NorleZoOptionsNodeName = "NorleZoOptions";

        public void Load(string filePath)
        {
            string path = Environment.ExpandEnvironmentVariables(filePath);

            XmlDocument document = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            document.XmlResolver = null;
            document.Load(path);

            // Queried from the document, so it only finds a root element with this name; otherwise
            // rootNode is null and the first ReadXmlValue throws.
            XmlElement rootNode = (XmlElement)document.SelectSingleNode(NorleZoOptionsNodeName);

            // The number is written and read in the invariant culture, so a file written in
            // another locale reads the same.
            ModelScale = ReadXmlValue(rootNode, ModelScaleNodeName, 1.0);
            // A missing MotionMode element falls back to Simulator, the default of a new object.
            String motionModeText = ReadXmlValue(rootNode, MotionModeNodeName, MotionMode.Simulator.ToString());
            // Enum.Parse is case-sensitive here and throws for a name that is not a MotionMode
            // member.
            MotionMode = (MotionMode)Enum.Parse(typeof(MotionMode), motionModeText);
        }

        private double ReadXmlValue(XmlNode node, string xpath, double defaultValue)
        {
            // The default is formatted in the invariant culture so it parses back with the same
            // culture when the element is missing.
            string res = ReadXmlValue(node, xpath, defaultValue.ToString(CultureInfo.InvariantCulture));
            return double.Parse(res, CultureInfo.InvariantCulture);
        }

        private string ReadXmlValue(XmlNode node, string xpath, string defaultValue)
        {
            string result = defaultValue;

            // A missing element, or a node that is not an element, yields the default.
            XmlElement element = node.SelectSingleNode(xpath) as XmlElement;
            if (element != null)
            {
                result = element.InnerText;
            }

            return result;
        }

        private const string ModelScaleNodeName = "ModelScale";
        private const string MotionModeNodeName = "MotionMode";

        public void Save()
        {
            string optionsFilePath = Environment.ExpandEnvironmentVariables(OptionsFilePathDefault);
            Save(optionsFilePath);
        }

        public void Save(string filePath)
        {
            string path = Environment.ExpandEnvironmentVariables(filePath);

            XmlDocument document = new XmlDocument();
            XmlElement rootNode = document.CreateElement(NorleZoOptionsNodeName);
            document.AppendChild(rootNode);

            XmlElement child = document.CreateElement(ModelScaleNodeName);
            child.InnerText = ModelScale.ToString(CultureInfo.InvariantCulture);
            rootNode.AppendChild(child);

            XmlElement motionModeChild = document.CreateElement(MotionModeNodeName );
            // Written by enum name, which Load turns back into the value with Enum.Parse.
            motionModeChild.InnerText = this.MotionMode.ToString();
            rootNode.AppendChild(motionModeChild);

            // Creates the folder on first save so document.Save does not fail on a missing
            // directory.
            if (Directory.Exists(Directory.GetParent(path).FullName) == false)
            {
                Directory.CreateDirectory(Directory.GetParent(path).FullName);
            }

            // Overwrites any existing file.
            document.Save(path);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
