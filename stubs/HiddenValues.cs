// Stand-in for the hidden-value tables of the larger program, compiled into the library.
// It decodes nothing and holds no text of the product's: each key stands in as itself.
namespace App.Synchronization
{
    internal static class StringTable
    {
        internal static string Get(int key)
        {
            return key.ToString();
        }
    }

    internal static class NumericConstants
    {
        internal static int Get(int key)
        {
            return key;
        }
    }
}
