/*
 * Base data for a shop entry: an identifier, a name and a price, with ID and Name trimmed of outer
 * whitespace on every set and get.
 */
using UnityEngine;

public class BaseItemModel {
	
	public string iD;
	public string ID {
		get {
			return iD.Trim();
		}
		set {
			iD = value.Trim();
		}
	}
	
	public string name;
	public string Name {
		get {
			return name.Trim();
		}
		set {
			name = value.Trim();
		}
	}
	
	public int price;
	public int Price {
		get {
			return price;
		}
		set {
			price = value;
		}
	}
	
	public virtual void Init() {
		
	}
}
