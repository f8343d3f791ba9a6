// Stand-in for NGUI's UIInput: an editable text field; setting its value shows it on the label and raises onChange.
using System.Collections.Generic;

public class UIInput : UnityEngine.MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			EventDelegate.Execute(onChange);
		}
	}
}
