/*
 * Holds a key and a value as two settable string properties.
 */
namespace HttpRider
{
    internal class KVP
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
