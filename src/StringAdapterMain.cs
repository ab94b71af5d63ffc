/// <summary>
/// Gives the cutscenes the game's own language table.
/// </summary>
public class StringAdapterMain : GarlicStringAdapterInterface {
    public string get_language(string code) {
        return stringFormat.get_language(code);
    }
}
