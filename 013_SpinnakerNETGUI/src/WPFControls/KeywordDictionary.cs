using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    ///    <para>Keyworkd dictionary that supports synonyms</para>
    /// </summary>
    /// 
    /// <example>
    ///    <para>Xml Structure:</para>
    ///    <code>
    /// <KeywordDictionary Path="keywords.xml">
    ///    <Keyword Target="PixelFormat">
    ///        <Synonyms>PixelFormat</Synonyms>
    ///        <Synonyms>Pixel Format</Synonyms>
    ///        <Synonyms>PF</Synonyms>
    ///    </Keyword>
    ///</KeywordDictionary>
    ///    </code>
    /// </example>
    ///
    class KeywordDictionary
    {
        /// <summary>
        /// Path to stored keywords
        /// </summary>
        private string _path = @"keywords.xml";

        /// <summary>
        /// Dictionary of key words and synonyms
        /// </summary>
        private Dictionary<string, List<string>> _dictionary = new Dictionary<string, List<string>>();

        /// <summary>
        /// XML Root element
        /// </summary>
        private XElement _xmlRoot;

        /// <summary>
        /// Path of XML file that will be used to create the Keyword dictionary
        /// </summary>
        public string Path { get => _path; set => _path = value; }

        /// <summary>
        /// Search the dictionary to identify a close keyword match
        /// If a correct keyword in found, it will be returned
        /// Empty string will be returned if no match was found
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public string SearchForKeywords(string input)
        {
            // return empty string if input is empty
            if (string.IsNullOrWhiteSpace(input))
            {
                // Null, empty and whitespace-only input all return an empty string, the same
                // result as no match.
                return string.Empty;
            }
            // is matched against a node that supports match
            bool _result = false;

            string _realKeyword = "";
            // Matching is case-insensitive and must equal the whole synonym, not a substring. The
            // break leaves only the current keyword's synonyms, and the outer loop keeps scanning.
            // If one synonym is listed under several keywords, the last one in enumeration order
            // is returned.
            foreach (KeyValuePair<string, List<string>> item in _dictionary)
            {
                foreach (string syn in item.Value)
                {
                    if (input.ToLower() == syn.ToLower())
                    {
                        _result = true;
                        _realKeyword = item.Key;
                        break;
                    }
                }
            }

            if (_result)
            {
                return _realKeyword;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Retrieves keywords and synonyms from xml locaiton
        /// </summary>
        public void LoadKeywords()
        {
            // The dictionary is cleared only once the file is known to exist, so a missing file
            // leaves the previous contents in place and throws.
            if (File.Exists(_path))
            {
                _dictionary.Clear();
                using (XmlReader xmlReader = XmlReader.Create(_path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                {
                    _xmlRoot = XElement.Load(xmlReader);
                }
                foreach (XElement item in _xmlRoot.Elements("Keyword"))
                {
                    // A Keyword element without a Target attribute makes Attribute return null,
                    // and .Value then throws NullReferenceException.
                    string target = item.Attribute("Target").Value;
                    List<string> synonyms = new List<string>();
                    // Every child element is taken as a synonym, whatever its name, not only
                    // Synonyms.
                    foreach (XElement syn in item.Elements())
                    {
                        synonyms.Add(syn.Value);
                    }
                    // A duplicate Target makes Dictionary.Add throw, which leaves the keywords
                    // read before it in the dictionary.
                    _dictionary.Add(target, synonyms);
                }
            }
            else
            {
                throw new FileNotFoundException(string.Format("{0} can not be found!", _path));
            }
        }
    }
}
