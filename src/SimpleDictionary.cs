using System.Collections.Generic;

#region "declaration"
/// <summary>
/// Wrapper class for System.Collections.Generic.Dictionary for using within Unite Devices
/// </summary>

class SimpleDictionary <TKey, TValue> : Dictionary <TKey, TValue>
{
	#region "body"

	/// <summary>
	/// Adds nothing to Dictionary. Only the parameterless constructor exists, so the capacity and
	/// comparer overloads cannot be reached through this type.
	/// </summary>
	public SimpleDictionary()
	{
	}

	#endregion
}

#endregion
