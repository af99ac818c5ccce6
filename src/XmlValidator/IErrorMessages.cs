/*
 * Supplies XML validation error texts through four read-only string properties.
 */
namespace Rentano.Utils.XmlValidator
{
	public interface IErrorMessages
	{
		string XmlOmittedDisallowedAttribute { get; }
		string XmlOmittedDisallowedTag { get; }

		string InvalidXmlError { get; }
    
		string XmlRequierdAttributeNotFound { get; }
	}
}
