/// <summary>
/// Where the cutscene player gets its localized lines from.
/// </summary>
public interface GarlicStringAdapterInterface {
    string get_language(string code);
}
