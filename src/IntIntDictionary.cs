using System;
using System.Collections.Generic;

// Chapa index to count, as the old save kept the player's chapas.
[Serializable]
public class IntIntDictionary : Dictionary<int, int>
{
}
