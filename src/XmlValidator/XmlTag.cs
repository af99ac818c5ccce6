/*
 * Describes one element the validator keeps: its name, matched without regard to case, the
 * attributes it may keep, and the attributes it must carry to stay an element.
 */
using System.Collections.Generic;

namespace Rentano.Utils.XmlValidator
{
    public class XmlTag
    {
        private string _name;
        private IList<string> _allowedAttributes;
        private IList<string> _requiredAttributes;

        public XmlTag()
        {
            // Both lists start empty rather than null, which the validator's loops rely on.
            AllowedAttributes = new List<string>();
            RequiredAttributes = new List<string>();
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public IList<string> AllowedAttributes
        {
            get
            {
                return _allowedAttributes;
            }
            set
            {
                _allowedAttributes = value;
            }
        }

        public IList<string> RequiredAttributes
        {
            get
            {
                return _requiredAttributes;
            }
            set
            {
                _requiredAttributes = value;
            }
        }
    }
}
