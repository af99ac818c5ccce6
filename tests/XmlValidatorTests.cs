/*
 * Feeds HTML-like fragments to XmlValidator with a whitelist of tags and attributes, then checks
 * the rewritten OutputText and the numbered, formatted messages. The Messages class supplies the
 * format strings, so each expected message shows which name fills {0} and {1}.
 */
using System.Collections.Generic;
using Rentano.Utils.XmlValidator;
using Xunit;

namespace Rentano.Utils.Tests
{
    public class XmlValidatorTests
    {
        private class Messages : IErrorMessages
        {
            public string XmlOmittedDisallowedAttribute { get { return "bez atrybutu {0} w {1}"; } }
            public string XmlOmittedDisallowedTag { get { return "bez znacznika {0}"; } }
            public string InvalidXmlError { get { return "zły XML"; } }
            public string XmlRequierdAttributeNotFound { get { return "brak {0} w {1}"; } }
        }

        /// <summary>
        /// Builds a validator and runs Check before returning it, so every test reads the results
        /// of a finished run.
        /// </summary>
        private static XmlValidator.XmlValidator Check(string input, params XmlTag[] tags)
        {
            var validator = new XmlValidator.XmlValidator(input, new List<XmlTag>(tags), new Messages());
            validator.Check();
            return validator;
        }

        private static XmlTag Tag(string name, string[] allowed = null, string[] required = null)
        {
            // Omitted lists become empty arrays instead of null.
            return new XmlTag { Name = name, AllowedAttributes = allowed ?? new string[0], RequiredAttributes = required ?? new string[0] };
        }

        [Fact]
        public void KeepsAllowedTagsAndDropsTheRest()
        {
            // Names match without regard to case: <B> comes out as b and CLASS allows class. The
            // unlisted style attribute is dropped with an Info message, and each unlisted <i>
            // loses its tags but keeps its text, with one Warning for both.
            var validator = Check("<B style=\"x\" class=\"c\">a<i>b</i><i>c</i></B> d", Tag("b", new[] { "CLASS" }));

            Assert.True(validator.ValidXml);
            Assert.Equal("<b class=\"c\">abc</b> d", validator.OutputText);
            Assert.Equal(new[] { "[1] bez atrybutu style w b", "[2] bez znacznika i" }, validator.RawMessages);
            Assert.Equal(ValidationMessageLevel.Info, validator.Messages[0].Level);
            Assert.Equal(ValidationMessageLevel.Warning, validator.Messages[1].Level);
        }

        [Fact]
        public void RenamesTargetToRelAndAddsExternalRel()
        {
            var a = Tag("a", new[] { "href" });

            // Links gain rel="external"; a target attribute is replaced by rel, _BLANK in any case
            // giving external and _self giving internal.
            Assert.Equal("<a href=\"h\" rel=\"external\">x</a>", Check("<a href=\"h\">x</a>", a).OutputText);
            Assert.Equal("<a rel=\"external\">x</a>", Check("<a target=\"_BLANK\">x</a>", a).OutputText);
            Assert.Equal("<a rel=\"internal\">x</a>", Check("<a target=\"_self\">x</a>", a).OutputText);
        }

        [Fact]
        public void ScriptLinkIsDroppedWithAMessage()
        {
            var validator = Check("<a href=\"javascript:void(0)\">x</a>", Tag("a", new[] { "href" }));

            // The javascript: href is removed and reported like any disallowed attribute, and
            // rel="external" is still added.
            Assert.Equal("<a rel=\"external\">x</a>", validator.OutputText);
            Assert.Equal(new[] { "[1] bez atrybutu href w a" }, validator.RawMessages);
        }

        [Fact]
        public void TagWithoutRequiredAttributeIsDroppedWithAWarning()
        {
            var validator = Check("<img src=\"s\" /><img alt=\"a\" />", Tag("img", null, new[] { "src" }));

            Assert.Equal("<img src=\"s\" />", validator.OutputText);
            // The img without src is removed whole, and only one message is expected, naming the
            // attribute in upper case.
            Assert.Equal(new[] { "[1] brak SRC w img" }, validator.RawMessages);
        }

        [Fact]
        public void ListsBecomeLineBreaksOrSpaces()
        {
            // A ul with br allowed gives a <br /> before each item and one after the last; an ol
            // with no allowed tags gives a space in those places.
            Assert.Equal("<br />a<br />b<br />", Check("<ul><li>a</li><li>b</li></ul>", Tag("br")).OutputText);
            Assert.Equal(" a b ", Check("<ol><li>a</li><li>b</li></ol>").OutputText);
        }

        [Fact]
        public void InvalidXmlGivesAnErrorAndNoOutput()
        {
            var validator = Check("<b>a</i>", Tag("b"));

            // A mismatched closing tag makes the input invalid: the output is empty and a single
            // Error message is expected.
            Assert.False(validator.ValidXml);
            Assert.Equal("", validator.OutputText);
            Assert.Equal(ValidationMessageLevel.Error, validator.Messages[0].Level);
            Assert.Equal(new[] { "[1] zły XML" }, validator.RawMessages);
        }
    }
}
