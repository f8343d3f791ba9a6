/*
 * Keeps a saved avatar choice (0, 1 or 2) and shows it on every registered UIUserImage, using
 * Facebook, GameCenter or Default child images. Clicking any one advances the shared choice and
 * refreshes all of them. A choice whose texture is missing falls through to the next one, and 2
 * always shows the default.
 */
using System.Collections.Generic;
using Lanbenex;
using UnityEngine;

public class PlayerDetails
{
	const string index = "PlayerDetails";

	static public int ImageIdx
	{
		get { return xDataPrefs.Get< int >( index , "ImageIdx" ); }
		set { xDataPrefs.Set( index , "ImageIdx" , value ); }
	}
}

public class UIUserImage : MonoBehaviour
{

	public static List< UIUserImage > UIUserImages = new List< UIUserImage >();

	private UITexture FBImage;
	private UITexture GCImage;
	private UISprite DefImage;

	static public Texture Image
	{
		get
		{
			switch(PlayerDetails.ImageIdx)
			{
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
			}
			return null;
		}
	}

	void Awake()
	{
		// Each instance needs children named exactly "Facebook", "GameCenter" and "Default".
		FBImage = transform.FindChild( "Facebook" ).GetComponent< UITexture >();
		GCImage = transform.FindChild( "GameCenter" ).GetComponent< UITexture >();
		DefImage = transform.FindChild( "Default" ).GetComponent< UISprite >();
		UIUserImages.Add( this );
	}

	void OnDestroy()
	{
		UIUserImages.Remove( this );
	}

	void OnClick()
	{
		PlayerDetails.ImageIdx++;
		// The index cycles 0 → 1 → 2 → 0.
		if(PlayerDetails.ImageIdx > 2)
		{
			PlayerDetails.ImageIdx = 0;
		}
		ClickAll();
	}

	void OnEnable()
	{
		Refresh( false );
	}

	void Refresh(bool isClick)
	{
		// A picture is enabled only if it has a texture, so enabled marks whether it is available.
		FBImage.enabled = FBImage.mainTexture;
		GCImage.enabled = GCImage.mainTexture;

		ShowImage( isClick );
	}

	void ShowImage(bool isClick)
	{
		// Example: the index is 0 and there is no Facebook texture. Without a click, it falls
		// through to GameCenter or the default. With a click, OnClick moves the index on again
		// instead.
		switch(PlayerDetails.ImageIdx)
		{
			case 0:
				if(!FBImage.enabled)
				{
					if(isClick)
					{
						OnClick();
						break;
					}
				}
				else
				{
					GCImage.enabled =
					DefImage.enabled = false;
					break;
				}
				goto case 1;
			case 1:
				if(!GCImage.enabled)
				{
					if(isClick)
					{
						OnClick();
						break;
					}
				}
				else
				{
					FBImage.enabled =
					DefImage.enabled = false;
					break;
				}
				goto case 2;
			case 2:
				FBImage.enabled =
				GCImage.enabled = false;
				DefImage.enabled = true;
				break;
		}
	}

	static void ClickAll()
	{
		foreach(var item in UIUserImages)
		{
			item.Refresh( true );
		}
	}

	static public void RefreshAll()
	{
		foreach(var item in UIUserImages)
		{
			item.Refresh( false );
		}
	}
}
