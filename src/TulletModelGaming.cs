/*
 * Runtime holder for an id, a name, damage, fire rate per minute and range, all plain get/set
 * properties over private fields.
 */
using System;

public class TulletModelGaming
{
	string iD;
	string name;
	float currentDamage;
	float frequencyPerMin;
	float range;

	/// <summary>
	/// Copies the five values from a TulletModel; the parameterless constructor leaves them at
	/// their defaults.
	/// </summary>
	public TulletModelGaming (TulletModel tullet)
	{
		this.ID = tullet.ID;
		this.Name = tullet.Name;
		this.CurrentDamage = tullet.CurrentDamage;
		this.FrequencyPerMin = tullet.FrequencyPerMin;
		this.Range = tullet.Range;
	}

	public TulletModelGaming ()
	{

	}

	public string ID {
		get {
			return iD;
		}
		set {
			iD = value;
		}
	}

	public string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}

	public float CurrentDamage {
		get {
			return currentDamage;
		}
		set {
			currentDamage = value;
		}
	}

	public float FrequencyPerMin {
		get {
			return frequencyPerMin;
		}
		set {
			frequencyPerMin = value;
		}
	}

	public float Range {
		get {
			return range;
		}
		set {
			range = value;
		}
	}
}
