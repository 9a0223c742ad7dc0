/*
 * Hashes objects through their JSON form, wraps text in a localization marker, and turns free text
 * into lowercase URL slugs. MakeFriendlyUrl runs a fixed pipeline: an optional trim, lowercasing,
 * character mapping, and removal of anything outside a-z, 0-9, whitespace, underscore and dash. It
 * then tidies whitespace and dashes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Text.RegularExpressions;

namespace Calrara.Fx.Utilities
{
    public class CommonUtils
    {
        public static string CreateMd5Hash(string input)
        {
            return input.CreateMd5Hash();
        }

        /// <summary>
        /// Will create an object of type JSON and then create an MD5 hash from that string
        /// </summary>
        public static string CreateMd5Hash(object inputObj)
        {
            // Null input returns an empty string instead of a hash.
            if (inputObj.IsNull()) return "";
            return JsonConvert.SerializeObject(inputObj, new JsonSerializerSettings()
            {
                ContractResolver = new DefaultContractResolver()
            }).CreateMd5Hash();
        }

        public static string GetLocalizedText(string input)
        {
            // Example: "Title" becomes "$Localize:Title;".
            return "$Localize:"+ input + ";";
        }
        /// <summary>
        /// Converts an input string to seo friendly url beging with only lowercase characters
        /// </summary>
        public static string MakeFriendlyUrl(string str, bool collapseAndTrimDashes = true, string whiteSpaceChar = "-")
        {
            var result = str;
            if (collapseAndTrimDashes)
            {
                result = result.Trim();
            }
            //Force all to lowercase
            result = result.ToLower();


            //norwegian characters and other
            var norwegian = "àáåäâèéëêìíïîòóöôùúüûñç·/,:;";
            // Character i of this string replaces character i of the string above, so both must
            // stay the same length; the trailing punctuation characters all map to a dash.
            var latin = "aaaaaeeeeiiiioooouuuunc-----";
            for (var i = 0; i < norwegian.Length; i++) result = result.Replace(norwegian[i], latin[i]);    //Replace or remove reserved chars
            
            result = Regex.Replace(result, @"[^a-z0-9\s_-]", ""); //Removes invalid chars
            // Example with the defaults: " Hello, Wörld! " trims and lowercases to "hello,
            // wörld!", maps to "hello- world!", loses "!", and turns the space into a dash, giving
            // "hello--world"; the collapse below then makes "hello-world".
            result = Regex.Replace(result, @"\s+", whiteSpaceChar); // convert multiple spaces into one whitespace char
            if (collapseAndTrimDashes)
            {
                // Only runs of dashes are collapsed and trimmed, so a different whiteSpaceChar is
                // left as it is. With collapseAndTrimDashes false, runs such as "--" remain.
                result = Regex.Replace(result, @"-+", "-"); //Replace multiple dashes with one

                result = Regex.Replace(result, @"-$|^-", ""); //Remove trailing dashes and dashes first in the string
            }
            // Runs whatever collapseAndTrimDashes says; trailing underscores are kept.
            result = Regex.Replace(result, @"^_+", ""); // Remove underscores first in the string

            return result;
        }
    }
}
