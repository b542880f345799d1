using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Web;

namespace klipboardtranslator
{
    /// <summary>
    /// Builds a Google Translate request from fixed link parts and a language pair, then extracts
    /// the translated text that sits between two fixed markers in the returned HTML.
    /// </summary>
    class Translator
    {
        private string strTranslationLinkStart;
        private string strTranslationLinkEnd;

        private string strFirstDelimiter;   //translation starts here
        private string strLastDelimiter;    //translation ends here

        private string strLanguagePair;

        /// <summary>
        /// Constructor. Initializes the Translator object with the needed default data.
        /// </summary>
        public Translator(string strLanguagePair)
        {
            //this string is dissected
            //eg. http://www.google.com/translate_t?hl=en&ie=UTF8&text=here goes the text you want to translate&langpair=en|bg
            strTranslationLinkStart = "http://www.google.com/translate_t?hl=en&ie=UTF8&text=";

            //on this level the string is
            //eg. http://www.google.com/translate_t?hl=en&ie=UTF8&text=your text is here&langpair=
            strTranslationLinkEnd = "&langpair=";

            //these are the two ends of the translated text in the HTML page of Google Translate service
            strFirstDelimiter = "<input type=hidden name=gtrans value=";

            //we don't need the whole HTML page, because it changes and it's hard to programatically process it);
            //we want only the semi clean translation.
            strLastDelimiter = "><div id=sug_exp>";

            //language pair, eg. "auto|en" (source language auto-detect, translate into English)
            this.strLanguagePair = strLanguagePair;
        }

        /// <summary>
        /// Processes the text input, contacts Google Translate service and returns the translated text.
        /// </summary>
        /// <param name="strInput">the input string (text to be translated) - the storage medium is not important (Clipboard, memory, etc.)</param>
        /// <returns></returns>
        public string TranslateText(string strInput)
        {
            int iIndOfFirstDel = 0;
            int iIndOfSecondDel = 0;

            // Only the user text is URL-encoded, so "a b" is sent as "a+b". The language pair is
            // appended as given, for example "auto|en".
            string strLinkToSend = strTranslationLinkStart + HttpUtility.UrlEncode(strInput) + strTranslationLinkEnd + strLanguagePair;

            string strContents;
            using (WebClient objWebClient = new WebClient())
            {
                // The page is decoded as UTF-8 to match the ie=UTF8 parameter in the request, so
                // non-Latin source text comes back intact.
                objWebClient.Encoding = Encoding.UTF8;
                strContents = objWebClient.DownloadString(strLinkToSend);
            }

            //check if the HTML contains the delimiters
            bool bIsHtmlOk = true;
            // Both markers must be present, or nothing is cut out and the method throws instead.
            bIsHtmlOk &= strContents.Contains(strFirstDelimiter);
            bIsHtmlOk &= strContents.Contains(strLastDelimiter);

            //if it does, process it
            if (bIsHtmlOk)
            {
                //translation starts right after this point
                iIndOfFirstDel = (strContents.IndexOf(strFirstDelimiter) + strFirstDelimiter.Length);
                //this is where the translation ends
                iIndOfSecondDel = strContents.IndexOf(strLastDelimiter);
                // The length is the end marker's position minus the first character after the
                // start marker, so the end marker must come after the start marker. Only the first
                // occurrence of each marker is used.
                strContents = strContents.Substring(iIndOfFirstDel, iIndOfSecondDel - iIndOfFirstDel);
            }
            else
            {
                //otherwise - message to the user
                throw new Exception("Unexpected response from the google translate website. Please report the issue at http://issues.example/klipboardtranslator/issues/list");
            }

            //some cleanup, since the result is encoded and redundant bits may follow
            strContents = HttpUtility.HtmlDecode(strContents);

            //this needs to be done on more complex strings
            strContents = CustomCleanup(strContents);

            //and done.
            return strContents;
        }

        /// <summary>
        /// Runs after HtmlDecode, so entities such as &amp;lt;b&amp;gt; have already turned into
        /// real tags and are removed here too.
        /// </summary>
        private string CustomCleanup(string input)
        {
            //this is to clean up some additional characters that Google Translate is adding to the text

            bool bWriting = true;
            string strOutput = "";
            char charActive;

            for (int i = 0; i < input.Length; i++)
            {
                charActive = input[i];

                // A '<' that opens a tag (a letter or '/' after it, and a '>' later on) switches
                // writing off before the character is copied, and '>' switches it back on only
                // after, so both brackets are dropped. For example "a<b>c" gives "ac". Any other
                // '<' is a less-than sign of the text and is copied.
                if (charActive == '<' && input.IndexOf('>', i) > i && (char.IsLetter(input[i + 1]) || input[i + 1] == '/'))
                    bWriting = false;

                if (bWriting)
                {
                    strOutput += input[i];
                }

                if (charActive == '>')
                    bWriting = true;
            }

            return strOutput;
        }
    }
}
