/*
 * Draws up to two highlights by feeding normalized screen positions and radii into the RawImage's
 * material, fading the image in while any highlight exists and out when none remain. Each
 * Get*Highlight call reserves a slot through AllocateHighlight, stores a position logic that
 * follows a scene object, a world point or a UI element, and returns a Highlight handle. Every
 * frame Update checks the slots, and UpdatePositionScale advances each handle's pulse and writes
 * _Position1/_Scale1 and _Position2/_Scale2. Slot i of both arrays is filled, shifted and cleared
 * together.
 */
using System.Collections;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class HighlightController : MonoBehaviour
	{
		private static HighlightController g_Instance = null;

		/// <summary>
		/// Instance of the Highlight Controller
		/// </summary>
		public static HighlightController Instance {
			get {
				if (g_Instance == null) {
					g_Instance = FindObjectOfType<HighlightController>();
				}
				return g_Instance;
			}
		}

		[SerializeField] float m_FadeInTime = 1.0f;

		// unselected opacity
		[SerializeField] float m_TargetAlpha;

		/// <summary>
		/// Radius multiplier over time for plinks; the time of the last key is the length of one
		/// pulse, so the curve needs at least one key.
		/// </summary>
		[SerializeField] AnimationCurve m_PlinkCurve;

		RawImage m_RawImage;
		// the material affected by this script
		Material m_HighlightingMaterial;

		/// <summary>
		/// Both arrays get two slots in Start. UpdatePositionScale calls Update on the handle of
		/// every slot whose logic is set, so a slot's logic and handle must be set and cleared
		/// together.
		/// </summary>
		HighlightPositionLogic[] m_HighlightLogics;
		// used to anim
		Highlight[] m_Highlights;

		/// <summary>
		/// Used to animate the highlights alpha without creating garbage - m_RawImage.material.color.a needs to be animated
		/// see. http://docs.unity3d.com/ScriptReference/Material-color.html
		/// </summary>
		Color m_Color;

		bool m_IsActiveHighlight;

		Canvas m_Canvas;
		/// <summary>
		/// These start at 0, so they differ from the screen on the first active frame and
		/// _AspectRatio is sent then; 1920 by 1080 gives about 1.778.
		/// </summary>
		int m_ScreenWidth;
		int m_ScreenHeight;

		// Use this for initialization
		void Start()
		{
			g_Instance = this;
			m_HighlightLogics = new HighlightPositionLogic[2];
			m_Highlights = new Highlight[2];

			m_RawImage = GetComponent<RawImage>();

			m_HighlightingMaterial = m_RawImage.material;
			m_Color = m_HighlightingMaterial.color;
			m_Color.a = 0;
			m_HighlightingMaterial.color = m_Color;
			m_RawImage.enabled = false;
			// set cached renderer.sortingOrder enhancements
			m_Canvas = GetComponent<Canvas>();
			m_Canvas.overrideSorting = false;
			m_Canvas.overrideSorting = true;
		}

		// Update is called once per frame
		void Update()
		{
			if (!m_IsActiveHighlight) {
				return;
			}
			// The image is off only before the first highlight or after a finished fade-out. If a
			// highlight arrives mid fade-out, the image is still on, so the fade-out completes and
			// the following frame starts a fresh fade-in.
			if (m_RawImage.enabled == false) {
				StopAllCoroutines();
				StartCoroutine(StartHighlighting());
			}
			m_IsActiveHighlight = false;
			for (int i = 0; i < m_HighlightLogics.Length; i++) {
				if (m_HighlightLogics[i] != null) {
					m_IsActiveHighlight = true;
				}
			}
			// The flag now stays false, so later frames return at the top and leave the fade-out
			// running until a new highlight is requested.
			if (!m_IsActiveHighlight) {
				StopAllCoroutines();
				StartCoroutine(StopHighlighting());
				return;
			}
			UpdatePositionScale();


			if (Screen.width != m_ScreenWidth || Screen.height != m_ScreenHeight) {
				m_ScreenWidth = Screen.width;
				m_ScreenHeight = Screen.height;
				m_HighlightingMaterial.SetFloat("_AspectRatio", (float)m_ScreenWidth / m_ScreenHeight);
			}
		}

		void OnLevelWasLoaded(int in_Index)
		{
			// remove all remaining touch blockades
			blockTouches = false;
			GetComponent<Canvas>().sortingOrder = 4;
		}

		/// <summary>
		/// An occupied slot first advances its handle's plink, then sends the logic's position and
		/// the handle's radius; an empty slot only gets scale 0, its old position staying in the
		/// material.
		/// </summary>
		void UpdatePositionScale()
		{
			if (m_HighlightLogics[0] != null) {
				m_Highlights[0].Update();
				m_HighlightingMaterial.SetVector("_Position1", m_HighlightLogics[0].GetPosition());
				m_HighlightingMaterial.SetFloat("_Scale1", m_Highlights[0].scale);
			} else {
				m_HighlightingMaterial.SetFloat("_Scale1", 0.0f);
			}
			if (m_HighlightLogics[1] != null) {
				m_Highlights[1].Update();
				m_HighlightingMaterial.SetVector("_Position2", m_HighlightLogics[1].GetPosition());
				m_HighlightingMaterial.SetFloat("_Scale2", m_Highlights[1].scale);
			} else {
				m_HighlightingMaterial.SetFloat("_Scale2", 0.0f);
			}
		}

		/// <summary>
		/// GameObject which will get highlighted
		/// </summary>
		/// <param name="in_GO">
		/// The Gameobject which is higlighted
		/// </param>
		/// <param name="in_Radius">
		/// Radius of the highlight
		/// </param>
		public Highlight GetGameObjectHighlight(GameObject in_GO, float in_Radius)
		{
			// AllocateHighlight creates only the handle, so the logic must be stored at the same
			// index before UpdatePositionScale, which runs here so the new highlight is in the
			// material before the next Update.
			int index = AllocateHighlight();
			HighlightGameobject(in_GO, index);

			m_IsActiveHighlight = true;
			m_Highlights[index].scale = in_Radius;
			UpdatePositionScale();

			return m_Highlights[index];
		}

		public Highlight GetPositionHighlight(Vector3 in_Position, float in_Radius)
		{
			int index = AllocateHighlight();
			PositionHighlightLogic ph = new PositionHighlightLogic();
			m_HighlightLogics[index] = ph;
			ph.Init(Camera.main, in_Position);


			m_IsActiveHighlight = true;
			m_Highlights[index].scale = in_Radius;
			UpdatePositionScale();

			return m_Highlights[index];
		}

		public Highlight GetGUIHighlight(GameObject in_GO, float in_Radius)
		{
			int index = AllocateHighlight();
			GUIHighlightLogic gh = new GUIHighlightLogic();
			m_HighlightLogics[index] = gh;
			gh.Init(Camera.main, in_GO);



			m_IsActiveHighlight = true;
			m_Highlights[index].scale = in_Radius;
			UpdatePositionScale();

			return m_Highlights[index];
		}


		/// <summary>
		/// Allocate a new Highlight return final index
		/// </summary>
		int AllocateHighlight()
		{
			// shift all highlights down, die oldest
			for (int i = 0; i <= m_HighlightLogics.Length - 2; i++) {
				// With two slots this runs only for i = 0: an empty slot 0 takes slot 1's logic
				// and handle, whose index is updated, so occupied slots sit at the front.
				if (m_HighlightLogics[i] == null) {
					m_HighlightLogics[i] = m_HighlightLogics[i + 1];
					m_Highlights[i] = m_Highlights[i + 1];
					if (m_Highlights[i] != null) {
						m_Highlights[i].index = i;
					}
					m_Highlights[i + 1] = null;
					m_HighlightLogics[i + 1] = null;

				}
			}

			// allocate new highlight
			int index = -1;
			// Keeps the last empty slot: both empty gives 1, only slot 0 used gives 1, both used
			// gives -1.
			for (int i = 0; i < m_HighlightLogics.Length; i++) {
				if (m_HighlightLogics[i] == null) {
					index = i;
				}
			}
			// Both full: slot 0 holds the older handle, since new ones always take the last slot;
			// deactivating it shifts slot 1 down, and the new handle takes slot 1.
			if (index == -1) {
				Debug.LogWarning("Maximum Highlight count reached");
				index = m_Highlights.Length - 1;
				m_Highlights[0].Deactivate();
			}
			m_Highlights[index] = new Highlight(this, index);

			return index;
		}

		/// <summary>
		/// Highlights the gameobject.
		/// </summary>
		void HighlightGameobject(GameObject in_Gameobject, int in_HighlightIndex)
		{
			HighlightGameObject(in_Gameobject, in_HighlightIndex, Camera.main);
		}

		void HighlightGameObject(GameObject in_Gameobject, int in_HighlightIndex, Camera in_Camera)
		{
			GameObjectHiglightLogic goh = new GameObjectHiglightLogic();
			goh.Init(in_Camera, in_Gameobject);
			m_HighlightLogics[in_HighlightIndex] = goh;
		}

		IEnumerator TestRoutine()
		{
			yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(1.0f));
			Highlight hiveHighlight = GetGameObjectHighlight(GameObject.Find("Hive"), 0.5f);
			Highlight beeHighlight = GetGameObjectHighlight(FindObjectOfType<WorkerBee>().gameObject, 0.2f);
			hiveHighlight.LoopedPlink();

			yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(2.5f));

			hiveHighlight.Deactivate();
			beeHighlight.Plink();

			yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(2.5f));

			beeHighlight.Deactivate();

		}

		/// <summary>
		/// Enables the image and raises alpha from 0 to m_TargetAlpha over m_FadeInTime unscaled
		/// seconds, one step per frame, so it also runs at timeScale 0. Example: with 1 second,
		/// after 0.25 s fadeTime is 0.75 and alpha is a quarter of the target.
		/// </summary>
		IEnumerator StartHighlighting()
		{
			m_RawImage.enabled = true;
			// set cached renderer.sortingOrder enhancements
			m_Canvas.overrideSorting = false;
			m_Canvas.overrideSorting = true;
			// fade in

			float fadeTime = m_FadeInTime;
			while (fadeTime > 0.0f) {
				fadeTime -= Time.unscaledDeltaTime;
				m_Color.a = Mathf.Lerp(m_TargetAlpha, 0.0f, Mathf.Max(0.0f, fadeTime / m_FadeInTime));
				m_HighlightingMaterial.color = m_Color;
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Always starts from the full target alpha, even after a cut-short fade-in, and hides the
		/// image only at the end, which is what lets Update start the next fade-in.
		/// </summary>
		IEnumerator StopHighlighting()
		{

			// fade out
			float fadeTime = m_FadeInTime;
			while (fadeTime > 0.0f) {
				fadeTime -= Time.unscaledDeltaTime;
				m_Color.a = Mathf.Lerp(0.0f, m_TargetAlpha, Mathf.Max(0.0f, fadeTime / m_FadeInTime));
				m_HighlightingMaterial.color = m_Color;
				yield return new WaitForEndOfFrame();
			}

			m_RawImage.enabled = false;
		}

		/// <summary>
		/// HighlightController can randomly block all user interaction inside the game. Use only for debugging.
		/// </summary>
		public bool blockTouches {
			get {
				return GetComponent<GraphicRaycaster>().enabled;
			}
			set {
				GetComponent<GraphicRaycaster>().enabled = value;
			}
		}

		/// <summary>
		/// GetPosition returns screen x and y divided by the screen size, so 0 to 1 is on screen;
		/// Init in each subclass must call InitBase first.
		/// </summary>
		abstract class HighlightPositionLogic
		{
			//Function to get the position

			public abstract Vector4 GetPosition();

			protected Camera m_Camera;

			protected void InitBase(Camera in_Cam)
			{
				m_Camera = in_Cam;
			}

		}


		//Game Object PositionLogic
		class GameObjectHiglightLogic : HighlightPositionLogic
		{
			//The world space gameObject
			GameObject m_GameObject;
			//The bounding box to be calculated to create the offset
			Renderer m_Renderer;
			//The offset
			Vector4 m_BoundingBoxOffset;

			/// <summary>
			/// Prefers a SkinnedMeshRenderer under the object, else any Renderer. The pixel offset
			/// from the pivot to the projected bounds center is measured once, so later frames
			/// reuse it even after the object turns or the camera zooms.
			/// </summary>
			public void Init(Camera in_Cam, GameObject in_GameObject)
			{
				InitBase(in_Cam);
				m_GameObject = in_GameObject;
				m_Renderer = m_GameObject.GetComponentInChildren<SkinnedMeshRenderer>();
				if (m_Renderer == null) {
					m_Renderer = m_GameObject.GetComponentInChildren<Renderer>();
				}
				if (m_Renderer != null) {
					//We calculate the offset from the the position and the center of our object
					m_BoundingBoxOffset = ScreenSpacedBoundingBoxCenter() - m_Camera.WorldToScreenPoint(m_GameObject.transform.position);
				}

			}

			/// <summary>
			/// Projects the eight corners of the world bounds and returns the midpoint of their
			/// screen extent with z 0. Example: x from 100 to 300 and y from 50 to 150 give (200,
			/// 100, 0).
			/// </summary>
			Vector3 ScreenSpacedBoundingBoxCenter()
			{
				float maxX = float.MinValue;
				float minX = float.MaxValue;
				float maxY = float.MinValue;
				float minY = float.MaxValue;

				Bounds bBox = m_Renderer.bounds;
				#region calculate the worldspaced bounding box
				Vector3[] worldSpaceBoundingBoxPoints = new Vector3[8];
				worldSpaceBoundingBoxPoints[0] = bBox.max;
				worldSpaceBoundingBoxPoints[1] = new Vector3(bBox.max.x, bBox.max.y, bBox.min.z);
				worldSpaceBoundingBoxPoints[2] = new Vector3(bBox.max.x, bBox.min.y, bBox.max.z);
				worldSpaceBoundingBoxPoints[3] = new Vector3(bBox.max.x, bBox.min.y, bBox.min.z);
				worldSpaceBoundingBoxPoints[4] = new Vector3(bBox.min.x, bBox.max.y, bBox.max.z);
				worldSpaceBoundingBoxPoints[5] = new Vector3(bBox.min.x, bBox.max.y, bBox.min.z);
				worldSpaceBoundingBoxPoints[6] = new Vector3(bBox.min.x, bBox.min.y, bBox.max.z);
				worldSpaceBoundingBoxPoints[7] = bBox.min;
				#endregion

				#region calculate the screeenspaced bounding box
				for (int i = 0; i < 8; ++i) {
					Vector3 screenSpacePoint = m_Camera.WorldToScreenPoint(worldSpaceBoundingBoxPoints[i]);
					if (screenSpacePoint.x > maxX) {
						maxX = screenSpacePoint.x;
					}
					if (screenSpacePoint.x < minX) {
						minX = screenSpacePoint.x;
					}
					//careful with reversed y
					if (screenSpacePoint.y < minY) {
						minY = screenSpacePoint.y;
					}
					if (screenSpacePoint.y > maxY) {
						maxY = screenSpacePoint.y;
					}
				}
				#endregion

				return Vector3.Lerp(new Vector3(maxX, maxY, 0.0f), new Vector3(minX, minY, 0.0f), .5f);
			}

			/// <summary>
			/// Reprojects the pivot every frame and adds the stored offset. Example: (960, 540) on
			/// a 1920 by 1080 screen becomes (0.5, 0.5).
			/// </summary>
			public override Vector4 GetPosition()
			{
				Vector4 position = Vector3.zero;
				//transform the current worldspace object's position to screenspace

				position = m_Camera.WorldToScreenPoint(m_GameObject.transform.position);

				// Add the offset to the position to get the center of the object
				// if we weren't able to obtain the renderer, we won't calculate a center & just use the basic translation
				if (m_Renderer != null) {
					position = position + m_BoundingBoxOffset;
				}
				position.x /= Screen.width;
				position.y /= Screen.height;
				return position;
			}
		}

		//Position Only PositionLogic
		class PositionHighlightLogic : HighlightPositionLogic
		{
			Vector3 m_Position;

			public void Init(Camera in_Cam, Vector3 in_Position)
			{
				InitBase(in_Cam);
				m_Position = in_Position;
			}

			public override Vector4 GetPosition()
			{
				Vector4 position = m_Camera.WorldToScreenPoint(m_Position);
				position.x /= Screen.width;
				position.y /= Screen.height;
				return position;
			}
		}



		//
		// GUI GameObject PositionLogic
		//
		class GUIHighlightLogic : HighlightPositionLogic
		{
			//The world space gameObject
			GameObject m_GameObject;
			//The Hover screenspace position
			Vector4 screenPostion;

			Camera m_CanvasCam;

			/// <summary>
			/// The start value (-100, -100) lies far outside 0 to 1 and is returned until the
			/// element is first seen active. The camera comes from the nearest parent Canvas.
			/// </summary>
			public void Init(Camera in_Cam, GameObject in_GameObject)
			{
				InitBase(in_Cam);
				screenPostion = new Vector4(-100, -100, 0, 0);
				m_GameObject = in_GameObject;
				m_CanvasCam = in_GameObject.GetComponentInParent<Canvas>().worldCamera;
			}

			/// <summary>
			/// A destroyed or inactive element keeps reporting its last normalized position, so the
			/// highlight stays there until the handle is deactivated.
			/// </summary>
			public override Vector4 GetPosition()
			{
				if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_GameObject.activeSelf) {
					return screenPostion;
				}
				RectTransform rt = m_GameObject.GetComponent<RectTransform>();
				screenPostion = RectTransformUtility.WorldToScreenPoint(m_CanvasCam, rt.position);

				screenPostion.x /= Screen.width;
				screenPostion.y /= Screen.height;

				return screenPostion;
			}
		}


		/// <summary>
		/// Handle given to callers. As a nested class it edits the controller's private slot arrays
		/// directly, and m_Index must follow its slot whenever slots shift.
		/// </summary>
		public class Highlight
		{
			HighlightController m_Controller;
			int m_Index;

			float m_Scale;
			float m_BaseScale;

			float m_AnimationTime;

			bool m_Plink;
			bool m_Loop;
			bool m_IsActive = true;

			public Highlight(HighlightController in_Controller, int in_index)
			{
				m_Controller = in_Controller;
				m_Index = in_index;
			}

			/// <summary>
			/// Repeated calls return at once. Frees its slot, then moves slot 1 into an emptied
			/// slot 0 and updates that handle's index; if nothing remains, the next Update starts
			/// the fade-out.
			/// </summary>
			public void Deactivate()
			{
				if (!m_IsActive) {
					return;
				}
				m_IsActive = false;
				m_Controller.m_HighlightLogics[m_Index] = null;
				m_Controller.m_Highlights[m_Index] = null;
				// shift all highlights down, die youngest
				for (int i = 0; i <= m_Controller.m_HighlightLogics.Length - 2; i++) {
					if (m_Controller.m_HighlightLogics[i] == null) {
						m_Controller.m_HighlightLogics[i] = m_Controller.m_HighlightLogics[i + 1];
						m_Controller.m_Highlights[i] = m_Controller.m_Highlights[i + 1];
						if (m_Controller.m_Highlights[i] != null) {
							m_Controller.m_Highlights[i].m_Index = i;
						}
						m_Controller.m_Highlights[i + 1] = null;
						m_Controller.m_HighlightLogics[i + 1] = null;
					}

				}

			}

			/// <summary>
			/// Sets the base that plinks multiply too, so a new radius takes effect even in the
			/// middle of a pulse.
			/// </summary>
			public float scale {
				get {
					return m_Scale;
				}
				set {
					m_Scale = value;
					m_BaseScale = value;
				}
			}

			/// <summary>
			/// m_Loop is left as is, so a handle already set by LoopedPlink keeps looping.
			/// </summary>
			public void Plink()
			{
				m_Plink = true;
				m_AnimationTime = 0;
			}

			public void LoopedPlink()
			{
				m_Plink = true;
				m_Loop = true;
				m_AnimationTime = 0;
			}

			public int index {
				set {
					m_Index = value;
				}
			}

			/// <summary>
			/// Past the last key a looping pulse wraps, e.g. length 0.5 and time 0.52 become 0.02,
			/// while a single pulse stops and keeps the radius from that final frame.
			/// </summary>
			public void Update()
			{
				if (!m_Plink) {
					return;
				}
				float maxTime = m_Controller.m_PlinkCurve.keys[m_Controller.m_PlinkCurve.keys.Length - 1].time;
				m_AnimationTime += Time.unscaledDeltaTime;
				if (m_AnimationTime > maxTime) {
					if (m_Loop) {
						m_AnimationTime -= maxTime;
					} else {
						m_Plink = false;
					}
				}

				m_Scale = m_Controller.m_PlinkCurve.Evaluate(m_AnimationTime) * m_BaseScale;
			}

		}
	}
}
