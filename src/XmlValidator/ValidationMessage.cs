/*
 * Holds one distinct validation message: its text, its severity level, and how many times the
 * validator raised that same text at that level.
 */
namespace Rentano.Utils.XmlValidator
{
    public class ValidationMessage
    {
        private string _message;
        private ValidationMessageLevel _level;
        private int _count;

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public ValidationMessageLevel Level
        {
            get { return _level; }
            set { _level = value; }
        }

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
    }
}
