/*
 * checks Translator with pairs written as source|target: markup and entities in the result are
 * cleaned up, and a pair the page cannot translate raises an exception.
 */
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
            // a lone < with no closing > stays in the text.
            Assert.Equal("If 3 < 5 and 7 > 2, x<and is small", new Translator("auto|en").TranslateText("Si 3 < 5 y 7 > 2, x<y es pequeño"));
        }

        [Fact]
        public void PairWithNoTranslationThrows()
        {
            Exception ex = Assert.Throws<Exception>(() => new Translator("xx|en").TranslateText("Hola"));
            Assert.StartsWith("Unexpected response from the google translate website.", ex.Message);
        }
    }
}
