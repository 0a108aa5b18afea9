/// <summary>
/// Plain serializable record of five string fields, each defaulting to empty.
/// </summary>
[System.Serializable]
public class RaceInv
{
	public string id = string.Empty;
	public string name = string.Empty;
	public string platform = string.Empty;
	public string time = string.Empty;
	public string raceCode = string.Empty;
}
