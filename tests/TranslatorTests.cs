using System;
using Xunit;

namespace klipboardtranslator
{
    [Collection("translate page")]
    public class TranslatorTests
    {
        [Fact]
        public void MarkupIsDroppedAndEntitiesDecoded()
        {
            Assert.Equal("Hello World & more", new Translator("auto|en").TranslateText("Hola <b>mundo</b> & más"));
        }

        [Fact]
        public void PairWithNoTranslationThrows()
        {
            Exception ex = Assert.Throws<Exception>(() => new Translator("xx|en").TranslateText("Hola"));
            Assert.StartsWith("Unexpected response from the google translate website.", ex.Message);
        }
    }
}
