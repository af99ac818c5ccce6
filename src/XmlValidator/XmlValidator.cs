/*
 * Cleans an HTML-like fragment against a whitelist of tags and attributes. Check wraps the input
 * in a root element and parses it. On success ProcessXmlDocument walks the tree with the recursive
 * ProcessNode, copying allowed elements and attributes into a fresh document and writing its inner
 * markup to OutputText. Disallowed elements are unwrapped so their children survive. Each drop or
 * rewrite is recorded through AddMessage, which merges repeats into counts. The lookup helpers
 * compare names case-insensitively, while output names are lower-cased.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Rentano.Utils.XmlValidator
{
    public class XmlValidator
    {
        /// <summary>
        /// Parsed input, replaced on each Check and read by ProcessXmlDocument.
        /// </summary>
        private XmlDocument _xml;
        /// <summary>
        /// Supplies the message text and the format strings used by Check and ProcessNode.
        /// </summary>
        private readonly IErrorMessages _errorMessages;
        private string _inputText;
        private string _outputText;
        private bool _validXml;
        private IList<ValidationMessage> _messages;
        private IList<XmlTag> _allowedTags;

        public XmlValidator(string inputText, IList<XmlTag> allowedTags, IErrorMessages errorMessages)
        {
            // An empty string throws ArgumentNullException just as null does. A null tag list
            // becomes an empty one, under which every element is unwrapped and only its content
            // survives.
            if (String.IsNullOrEmpty(inputText))
            {
                throw new ArgumentNullException("inputText");
            }

            InputText = inputText;
            Messages = new List<ValidationMessage>();
            AllowedTags = allowedTags ?? new List<XmlTag>();
            _errorMessages = errorMessages;
        }

        public string InputText
        {
            get { return _inputText; }
            private set { _inputText = value; }
        }

        public bool ValidXml
        {
            get { return _validXml; }
            private set { _validXml = value; }
        }

        public string OutputText
        {
            get { return _outputText; }
            private set { _outputText = value; }
        }

        public IList<ValidationMessage> Messages
        {
            get { return _messages; }
            private set { _messages = value; }
        }

        public string[] RawMessages
        {
            get
            {
                List<string> resultList = new List<string>();
                foreach (ValidationMessage message in Messages)
                {
                    // One line per distinct message, prefixed with its count; a message raised
                    // three times becomes "[3] " followed by its text.
                    resultList.Add(String.Format(CultureInfo.CurrentCulture, "[{0}] {1}", message.Count, message.Message));
                }
                return resultList.ToArray();
            }
        }

        public IList<XmlTag> AllowedTags
        {
            get { return _allowedTags; }
            private set { _allowedTags = value; }
        }

        /// <summary>
        /// OutputText and ValidXml are only set here. Messages is never cleared, so calling Check
        /// again adds to the earlier counts.
        /// </summary>
        public void Check()
        {
            _xml = new XmlDocument();

            try
            {
                // The wrapper lets a fragment with several top-level nodes, or bare text, parse as
                // one document; ProcessXmlDocument strips it again.
                string tempInputText = "<root>" + InputText + "</root>";
                // Set before LoadXml so whitespace between elements reaches ProcessNode as
                // whitespace nodes and survives into the output.
                _xml.PreserveWhitespace = true;
                _xml.LoadXml(tempInputText);
            }

            catch (XmlException)
            {
                // A parse failure yields one Error message, empty output and ValidXml false; no
                // partial cleaning is attempted.
                AddMessage(this._errorMessages.InvalidXmlError, ValidationMessageLevel.Error);
                OutputText = String.Empty;
                ValidXml = false;
                return;
            }

            ProcessXmlDocument();
            // Set even when elements or attributes were dropped; those only produce Info and
            // Warning messages.
            ValidXml = true;
        }

        private void ProcessXmlDocument()
        {
            XmlDocument outputXml = new XmlDocument();
            outputXml.InnerXml = "<root></root>";
            // FirstChild is the root element in both documents, since neither has a declaration or
            // anything before it.
            XmlNode outputXmlRoot = outputXml.FirstChild;
            XmlNode inputXmlRoot = _xml.FirstChild;
            if (inputXmlRoot.HasChildNodes)
            {
                foreach (XmlNode childNode in inputXmlRoot.ChildNodes)
                {
                    ProcessNode(childNode, outputXmlRoot, outputXml);
                }
            }
            // Inner markup only, so the caller gets the cleaned fragment without the root wrapper.
            OutputText = outputXml.FirstChild.InnerXml;
        }

        /// <summary>
        /// Appends the cleaned form of inputNode under outputParentNode in xml, recursing into
        /// children. Node types other than text, CDATA, whitespace and elements, such as comments
        /// and processing instructions, match no branch and are dropped without a message.
        /// </summary>
        private void ProcessNode(XmlNode inputNode, XmlNode outputParentNode, XmlDocument xml)
        {
            if (inputNode.NodeType == XmlNodeType.Text)
            {
                outputParentNode.AppendChild(xml.ImportNode(inputNode, false));
            }
            else if (inputNode.NodeType == XmlNodeType.CDATA)
            {
                // CDATA becomes a plain text node, so its content is escaped when the output is
                // serialised.
                outputParentNode.AppendChild(xml.CreateTextNode(inputNode.Value));
            }
            else if (inputNode.NodeType == XmlNodeType.Whitespace || inputNode.NodeType == XmlNodeType.SignificantWhitespace)
            {
                outputParentNode.AppendChild(xml.ImportNode(inputNode, false));
            }
            else if (inputNode.NodeType == XmlNodeType.Element)
            {
                // IsValidTag runs first, so ContainsAllRequiredAttributes only sees names that
                // GetCorrespondingXmlTag can find.
                if (IsValidTag(inputNode.Name) && ContainsAllRequiredAttributes(inputNode))
                {
                    // Output names are lower-cased, so <B> comes out as <b>.
                    XmlNode outputNode = xml.CreateElement(inputNode.Name.ToLowerInvariant());
                    bool relInAttributes = false;
                    foreach (XmlAttribute attribute in inputNode.Attributes)
                    {
                        // A script URI disqualifies even an allowed attribute, sending it to the
                        // replacement branch below.
                        if (IsValidAttribute(attribute.Name, inputNode.Name) && !IsScriptUri(attribute.Value))
                        {
                            XmlAttribute outputAttribute = xml.CreateAttribute(attribute.Name.ToLowerInvariant());
                            outputAttribute.Value = attribute.Value;
                            outputNode.Attributes.Append(outputAttribute);
                            if (outputAttribute.Name == "rel")
                            {
                                relInAttributes = true;
                            }
                        }
                        else
                        {
                            // Only a target on an a element is rewritten; any other rejected
                            // attribute, including an allowed one holding a script URI, is dropped
                            // with an Info message.
                            XmlAttribute replacedAttribute = ReplaceAttribute(xml, attribute, inputNode.Name);
                            if (replacedAttribute != null)
                            {
                                outputNode.Attributes.Append(replacedAttribute);
                                if (replacedAttribute.Name.ToLowerInvariant() == "rel")
                                {
                                    relInAttributes = true;
                                }
                            }
                            else
                            {
                                AddMessage(
                                String.Format(CultureInfo.CurrentCulture,
                                _errorMessages.XmlOmittedDisallowedAttribute, attribute.Name.ToLower(CultureInfo.CurrentCulture),
                                inputNode.Name.ToLower(CultureInfo.CurrentCulture)),
                                ValidationMessageLevel.Info);
                            }
                        }
                    }

                    // Every kept a element ends up with a rel: <a href="x"> becomes <a href="x"
                    // rel="external">, while <a target="_self"> already got rel="internal" from
                    // ReplaceAttribute.
                    if(!relInAttributes && inputNode.Name.ToLowerInvariant() == "a")
                    {
                        XmlAttribute relAttribute = xml.CreateAttribute("rel");
                        relAttribute.Value = "external";
                        outputNode.Attributes.Append(relAttribute);
                    }

                    if (inputNode.HasChildNodes)
                    {
                        foreach (XmlNode childNode in inputNode.ChildNodes)
                        {
                            ProcessNode(childNode, outputNode, xml);
                        }
                    }
                    outputParentNode.AppendChild(outputNode);
                }
                else
                {
                    // Reached for a disallowed tag or an allowed tag missing a required attribute.
                    // An unwrapped list gets a line break before it and each unwrapped item one
                    // after it, so items don't run together; a space is used when br is not
                    // allowed.
                    if (inputNode.Name.ToLowerInvariant() == "ol" ||
                        inputNode.Name.ToLowerInvariant() == "ul")
                    {
                        if (IsValidTag("br"))
                        {
                            outputParentNode.AppendChild(xml.CreateElement("br"));
                        }
                        else
                        {
                            outputParentNode.AppendChild(xml.CreateTextNode(" "));
                        }
                    }

                    // A known tag is reported with its first missing required attribute, an
                    // unknown one as omitted.
                    if (IsValidTag(inputNode.Name))
                    {
                        AddMessage(
                            String.Format(CultureInfo.CurrentCulture,
                            _errorMessages.XmlRequierdAttributeNotFound, GetMissingAttribute(inputNode),
                            inputNode.Name.ToLower(CultureInfo.CurrentCulture)),
                            ValidationMessageLevel.Warning);
                    }
                    else
                    {
                        AddMessage(
                            String.Format(CultureInfo.CurrentCulture,
                            _errorMessages.XmlOmittedDisallowedTag, inputNode.Name.ToLower(CultureInfo.CurrentCulture)),
                            ValidationMessageLevel.Warning);
                    }

                    // Children go to outputParentNode rather than a new element, so the dropped
                    // element's content moves up one level.
                    if (inputNode.HasChildNodes)
                    {
                        foreach (XmlNode childNode in inputNode.ChildNodes)
                        {
                            ProcessNode(childNode, outputParentNode, xml);
                        }
                    }

                    if (inputNode.Name.ToLowerInvariant() == "li")
                    {
                        if (IsValidTag("br"))
                        {
                            outputParentNode.AppendChild(xml.CreateElement("br"));
                        }
                        else
                        {
                            outputParentNode.AppendChild(xml.CreateTextNode(" "));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns rel="external" for a target of _blank in any case, and rel="internal" for any
        /// other target value on an a element. Null for every other attribute tells the caller to
        /// drop it.
        /// </summary>
        private XmlAttribute ReplaceAttribute(XmlDocument xml, XmlAttribute attribute, string name)
        {
            //change <a target="_blank"> to <a rel="external">
            if (name.ToLowerInvariant() == "a" && attribute.Name.ToLowerInvariant() == "target")
            {
                XmlAttribute newAttribute = xml.CreateAttribute("rel");

                if (attribute.Value.ToLowerInvariant() == "_blank")
                {
                    newAttribute.Value = "external";
                    return newAttribute;
                }
                
                newAttribute.Value = "internal";
                return newAttribute;
            }
            return null;
        }

        private bool ContainsAllRequiredAttributes(XmlNode node)
        {
            // Callers only pass nodes whose name IsValidTag accepted, so a tag is found. Names
            // compare case-insensitively, and a tag with no required attributes passes.
            var correspondingTag = GetCorrespondingXmlTag(node);

            foreach (string requiredAttribute in correspondingTag.RequiredAttributes)
            {
                bool foundAttribute = false;

                string reqAttUppered = requiredAttribute.ToUpperInvariant();
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name.ToUpperInvariant() == reqAttUppered)
                    {
                        foundAttribute = true;
                        break;
                    }
                }

                if (!foundAttribute)
                {
                    return false;
                }
            }

            return true;
        }

        private void AddMessage(string messageText, ValidationMessageLevel messageLevel)
        {
            // An existing message with the same text, ignoring case, and the same level has its
            // Count raised, so omitting five script elements gives one entry with Count 5.
            ValidationMessage existingMessage = null;
            foreach (ValidationMessage message in Messages)
            {
                if (message.Message.ToUpperInvariant() == messageText.ToUpperInvariant() && message.Level == messageLevel)
                {
                    existingMessage = message;
                    break;
                }
            }

            if (existingMessage != null)
            {
                ++existingMessage.Count;
            }
            else
            {
                ValidationMessage newMessage = new ValidationMessage();
                newMessage.Message = messageText;
                newMessage.Level = messageLevel;
                newMessage.Count = 1;
                Messages.Add(newMessage);
            }
        }

        private string GetMissingAttribute(XmlNode node)
        {
            // Same scan as ContainsAllRequiredAttributes, but returns the first missing name,
            // upper-cased, for the warning text, or String.Empty if none is missing.
            var correspondingTag = GetCorrespondingXmlTag(node);

            foreach (string requiredAttribute in correspondingTag.RequiredAttributes)
            {
                bool foundAttribute = false;

                string reqAttUppered = requiredAttribute.ToUpperInvariant();
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name.ToUpperInvariant() == reqAttUppered)
                    {
                        foundAttribute = true;
                        break;
                    }
                }

                if (!foundAttribute)
                {
                    return reqAttUppered;
                }
            }

            return String.Empty;
        }

        private bool IsValidTag(string name)
        {
            // Also used with "br" to choose between a line break and a space when unwrapping
            // lists.
            string nameUppered = name.ToUpperInvariant();
            foreach (var tag in AllowedTags)
            {
                if (tag.Name.ToUpperInvariant() == nameUppered)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsValidAttribute(string name, string tagName)
        {
            // Required attributes count as allowed, so a tag need not list them twice. Every
            // AllowedTags entry with the tag's name is searched, not only the first.
            string tagNameUppered = tagName.ToUpperInvariant();
            string nameUppered = name.ToUpperInvariant();

            foreach (var tag in AllowedTags)
            {
                if (tag.Name.ToUpperInvariant() == tagNameUppered)
                {
                    foreach (string attribute in tag.AllowedAttributes)
                    {
                        if (attribute.ToUpperInvariant() == nameUppered)
                            return true;
                    }
                    if (IsRequiredAttribute(name, tagName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool IsScriptUri(string value)
        {
            // Browsers skip leading spaces and control characters, and tabs and line breaks anywhere in a URI.
            string uri = new string(value.Where(c => !Char.IsWhiteSpace(c) && !Char.IsControl(c)).ToArray());
            return uri.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) ||
                   uri.StartsWith("vbscript:", StringComparison.OrdinalIgnoreCase);
        }

        private bool IsRequiredAttribute(string name, string tagName)
        {
            // Case-insensitive lookup across every AllowedTags entry with the given tag name.
            string nameUppered = name.ToUpperInvariant();
            string tagNameUppered = tagName.ToUpperInvariant();

            foreach (var tag in AllowedTags)
            {
                if (tag.Name.ToUpperInvariant() == tagNameUppered)
                {
                    foreach (string attribute in tag.RequiredAttributes)
                    {
                        if (attribute.ToUpperInvariant() == nameUppered)
                            return true;
                    }
                }
            }
            return false;
        }

        private XmlTag GetCorrespondingXmlTag(XmlNode node)
        {
            // Returns the first case-insensitive match, or null when the name is not in
            // AllowedTags.
            string nodeNameUppered = node.Name.ToUpperInvariant();
            foreach (var tag in AllowedTags)
            {
                if (tag.Name.ToUpperInvariant() == nodeNameUppered)
                {
                    return tag;
                }
            }
            return null;
        }
    }
}
