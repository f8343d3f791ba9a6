using System;
using System.Collections.Generic;

/// <summary>
/// A list that xDataPrefs can save as a class instance (XmlSerializer writes it as its items).
/// </summary>
[Serializable]
public class SerializableList<T> : List<T>
{
}
