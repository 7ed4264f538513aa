/*
 * Stands where the code's hidden strings are read. Nothing is decoded: each call returns a marker
 * that holds the string's id and nothing more.
 */

/// <summary>
/// Hidden strings by id.
/// </summary>
public static class StringDecoder
{
    public static string DecodeString(int id)
    {
        return "<string " + id + ">";
    }
}
