
/*
 * Forwards JSON text to JSONNode.Parse as a static parsing entry point.
 */
namespace SimpleJSON_Ex
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
