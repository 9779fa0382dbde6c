/*
 * Holds one supply letter and its chance, read from a JSON node's "l" and "r" fields.
 */
using SimpleJSON;

public class SupplyLetter
{
  

    public string Letter { get; private set; }
    public float Chance { get; private set; }

    public static SupplyLetter ParseInfo(JSONNode jsonNode)
    {
        return new SupplyLetter()
        {
            Letter = jsonNode["l"].Value,
            Chance = jsonNode["r"].AsFloat
        };
    }   
}
