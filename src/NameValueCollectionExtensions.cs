/*
 * Exposes a NameValueCollection as LINQ sequences. AsEnumerable pairs each key with all of its
 * values. AsFlattenEnumerable yields one pair per value, so a key with two values gives two pairs.
 * Values are read when the sequence is enumerated.
 */
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;

public static class NameValueCollectionExtensions
{
    public static IEnumerable<KeyValuePair<string, IEnumerable<string>>> AsEnumerable(this NameValueCollection that)
    {
        return that.AllKeys.Select(key =>
            new KeyValuePair<string, IEnumerable<string>>(key, that.GetValues(key)));
    }

    public static IEnumerable<KeyValuePair<string, string>> AsFlattenEnumerable(this NameValueCollection that)
    {
        return that.AllKeys.SelectMany(key =>
            that.GetValues(key).Select(value =>
                new KeyValuePair<string, string>(key, value)));
    }
}
