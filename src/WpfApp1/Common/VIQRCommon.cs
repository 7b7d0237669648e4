/*
 * Builds a lookup table that pairs each accented capital Vietnamese vowel with its VIQR spelling:
 * the plain base letter, then an optional vowel-shape mark, then an optional tone mark. GetVIQRs
 * creates a new list on every call, so callers never share state and may change what they receive.
 * Item is the key/value pair the table is made of.
 */
using System.Collections.Generic;

namespace WpfApp1.Common
{
    public class VIQRCommon
    {
        /// <summary>
        /// Fills the list by base vowel in the order A, O, U, E, I, Y. Within each group, an entry
        /// with a shape mark only comes before the entries that add a tone to that shape. The table
        /// holds only capital letters, and each key and each value appears once.
        /// </summary>
        public static List<Item> GetVIQRs()
        {
            List<Item> _listVIQR = new List<Item>();
            // Tone marks are the final character: ' acute, ` grave, ~ tilde, ? hook above and .
            // dot below. For example, "Ạ" is A followed by "." and is two characters long.
            _listVIQR.Add(new Item() { key = "Á", value = "A'" });
            _listVIQR.Add(new Item() { key = "À", value = "A`" });
            _listVIQR.Add(new Item() { key = "Ã", value = "A~" });
            _listVIQR.Add(new Item() { key = "Ả", value = "A?" });
            _listVIQR.Add(new Item() { key = "Ạ", value = "A." });
            // The ^ shape mark (circumflex) comes before any tone. "Â" alone is "A^", while "Ấ"
            // adds the acute tone to give the three-character "A^'".
            _listVIQR.Add(new Item() { key = "Â", value = "A^" });
            _listVIQR.Add(new Item() { key = "Ấ", value = "A^'" });
            _listVIQR.Add(new Item() { key = "Ẩ", value = "A^?" });
            _listVIQR.Add(new Item() { key = "Ầ", value = "A^`" });
            _listVIQR.Add(new Item() { key = "Ẫ", value = "A^~" });
            _listVIQR.Add(new Item() { key = "Ậ", value = "A^." });
            // The ( mark stands for the breve. It follows the same pattern, so "Ặ" becomes A, then
            // (, then . for dot below, giving "A(.".
            _listVIQR.Add(new Item() { key = "Ă", value = "A(" });
            _listVIQR.Add(new Item() { key = "Ắ", value = "A('" });
            _listVIQR.Add(new Item() { key = "Ằ", value = "A(`" });
            _listVIQR.Add(new Item() { key = "Ẵ", value = "A(~" });
            _listVIQR.Add(new Item() { key = "Ẳ", value = "A(?" });
            _listVIQR.Add(new Item() { key = "Ặ", value = "A(." });
            _listVIQR.Add(new Item() { key = "Ó", value = "O'" });
            _listVIQR.Add(new Item() { key = "Ò", value = "O`" });
            _listVIQR.Add(new Item() { key = "Õ", value = "O~" });
            _listVIQR.Add(new Item() { key = "Ỏ", value = "O?" });
            _listVIQR.Add(new Item() { key = "Ọ", value = "O." });
            _listVIQR.Add(new Item() { key = "Ô", value = "O^" });
            _listVIQR.Add(new Item() { key = "Ố", value = "O^'" });
            _listVIQR.Add(new Item() { key = "Ồ", value = "O^`" });
            _listVIQR.Add(new Item() { key = "Ỗ", value = "O^~" });
            _listVIQR.Add(new Item() { key = "Ổ", value = "O^?" });
            _listVIQR.Add(new Item() { key = "Ộ", value = "O^." });
            // + marks the horn on O and U. For example, "Ợ" becomes "O+.", which is the base O,
            // then the horn, then dot below.
            _listVIQR.Add(new Item() { key = "Ơ", value = "O+" });
            _listVIQR.Add(new Item() { key = "Ớ", value = "O+'" });
            _listVIQR.Add(new Item() { key = "Ờ", value = "O+`" });
            _listVIQR.Add(new Item() { key = "Ỡ", value = "O+~" });
            _listVIQR.Add(new Item() { key = "Ở", value = "O+?" });
            _listVIQR.Add(new Item() { key = "Ợ", value = "O+." });
            _listVIQR.Add(new Item() { key = "Ú", value = "U'" });
            _listVIQR.Add(new Item() { key = "Ù", value = "U`" });
            _listVIQR.Add(new Item() { key = "Ũ", value = "U~" });
            _listVIQR.Add(new Item() { key = "Ủ", value = "U?" });
            _listVIQR.Add(new Item() { key = "Ụ", value = "U." });
            _listVIQR.Add(new Item() { key = "Ư", value = "U+" });
            _listVIQR.Add(new Item() { key = "Ứ", value = "U+'" });
            _listVIQR.Add(new Item() { key = "Ừ", value = "U+`" });
            _listVIQR.Add(new Item() { key = "Ữ", value = "U+~" });
            _listVIQR.Add(new Item() { key = "Ử", value = "U+?" });
            _listVIQR.Add(new Item() { key = "Ự", value = "U+." });
            _listVIQR.Add(new Item() { key = "É", value = "E'" });
            _listVIQR.Add(new Item() { key = "È", value = "E`" });
            _listVIQR.Add(new Item() { key = "Ẽ", value = "E~" });
            _listVIQR.Add(new Item() { key = "Ẻ", value = "E?" });
            _listVIQR.Add(new Item() { key = "Ẹ", value = "E." });
            _listVIQR.Add(new Item() { key = "Ê", value = "E^" });
            _listVIQR.Add(new Item() { key = "Ế", value = "E^'" });
            _listVIQR.Add(new Item() { key = "Ề", value = "E^`" });
            _listVIQR.Add(new Item() { key = "Ễ", value = "E^~" });
            _listVIQR.Add(new Item() { key = "Ể", value = "E^?" });
            _listVIQR.Add(new Item() { key = "Ệ", value = "E^." });
            _listVIQR.Add(new Item() { key = "Í", value = "I'" });
            _listVIQR.Add(new Item() { key = "Ì", value = "I`" });
            _listVIQR.Add(new Item() { key = "Ĩ", value = "I~" });
            _listVIQR.Add(new Item() { key = "Ỉ", value = "I?" });
            _listVIQR.Add(new Item() { key = "Ị", value = "I." });
            _listVIQR.Add(new Item() { key = "Ý", value = "Y'" });
            _listVIQR.Add(new Item() { key = "Ỳ", value = "Y`" });
            _listVIQR.Add(new Item() { key = "Ỹ", value = "Y~" });
            _listVIQR.Add(new Item() { key = "Ỷ", value = "Y?" });
            _listVIQR.Add(new Item() { key = "Ỵ", value = "Y." });

            return _listVIQR;
        }
    }

    public class Item
    {
        /// <summary>
        /// The accented character in its single composed form.
        /// </summary>
        public string key { get; set; }
        /// <summary>
        /// The ASCII VIQR spelling of key. It is 2 or 3 characters long, depending on whether a
        /// shape mark is present.
        /// </summary>
        public string value { get; set; }
    }
}
