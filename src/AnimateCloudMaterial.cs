/*
 * Decides once at start whether the assigned cloud objects are shown, based on the main camera's
 * aspect ratio rounded to one decimal.
 */
using UnityEngine;

public class AnimateCloudMaterial : MonoBehaviour {

	#region Private Fields

	[SerializeField]
	private	Material	m_CloudMaterial;
	[SerializeField]
	private	GameObject[]	m_Clouds;
	[SerializeField]
	private	float		m_CloudScrollSpeed = 0.05f;

	#endregion


	#region Private Static Fields

	private	static	int	m_LoadCount = 0;

	#endregion


	#region Unity Methods

	// Use this for initialization
	private	void	Start () {

		bool	mShowCloud = true;
		// F1 rounds the ratio, so a 16:9 screen (1.777…) becomes "1.8" and hides the clouds, while
		// any ratio not listed keeps them visible.
		string	mAspectRatio = Camera.main.aspect.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);

		m_LoadCount++;

		switch (mAspectRatio)
		{
		case "1.3":
			break;
		case "1.6":
			break;
		case "1.8":
			mShowCloud = false;
			break;
		}

		for (int count = 0; count < m_Clouds.Length; count++)
		{
			m_Clouds[count].SetActive (mShowCloud);
		}
	}

	// Update is called once per frame
	private	void	Update () {
	}

	#endregion
}
