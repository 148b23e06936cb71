/*
 * Adapts a camera to the current screen aspect ratio, measured against a 640x960 reference
 * (height/width 1.5). Awake applies the adjustment once. OnPreRender re-applies it whenever the
 * screen size differs from the size recorded after the last update. UpdateCamera handles three
 * cases: it rescales an NGUI UIViewport, sets an orthographic camera's size, or sets a perspective
 * camera's field of view, and then shifts the camera position according to cameraOption. The
 * offset it applies is remembered in m_positionOffset, so the next update starts from the
 * unshifted position.
 */
using UnityEngine;

public class CameraResolution : MonoBehaviour
{
	public		enum	CameraOption
						{
							UP,		DOWN,		LEFT,		RIGHT,
							CENTER,	WIDTH_BASE_CENTER,		WIDTH_BASE_UP
						}

	/// <summary>
	/// Chooses which way the camera is shifted. The two WIDTH_BASE options also force the view to
	/// be rescaled even on screens wider than the reference.
	/// </summary>
	public		CameraOption		cameraOption = CameraOption.CENTER;

	public		const	float		DEFAULT_SCREEN_WIDTH = 640.0f;
	public		const	float		DEFAULT_SCREEN_HEIGHT = 960.0f;

	private		int					m_screenWidth = 0;
	private		int					m_screenHeight = 0;

	/// <summary>
	/// Position change added by the previous UpdateCamera, subtracted before computing the next
	/// one.
	/// </summary>
	private		Vector3				m_positionOffset = Vector3.zero;

	private		float				m_defaultFov = 0;
	/// <summary>
	/// Reads the camera's field of view once and caches it as the unscaled reference for later
	/// rescaling. A cached value of 0 is treated as "not read yet".
	/// </summary>
	private		float				DefaultFov {
										get {
											
											if (m_defaultFov == 0) {
												m_defaultFov = gameObject.GetComponent<Camera>().fieldOfView;
											}
											
											return m_defaultFov;
										}
									}

	private		float				m_defaultOrthographicSize = 0;
	/// <summary>
	/// Reads the camera's orthographic size once and caches it as the unscaled reference, in the
	/// same way as DefaultFov.
	/// </summary>
	private		float				DefaultOrthographicSize {
										get {
											
											if (m_defaultOrthographicSize == 0) {
												m_defaultOrthographicSize = gameObject.GetComponent<Camera>().orthographicSize;
											}
											
											return m_defaultOrthographicSize;
										}
									}

	void Awake()
	{
		UpdateCamera();

		// Records the size just used, so OnPreRender does not repeat the update until the screen
		// actually changes.
		m_screenWidth = Screen.width;
		m_screenHeight = Screen.height;
	}

	void OnPreRender()
	{
		// Skips the update when the screen has no area, which also avoids dividing by a zero width
		// in UpdateCamera.
		if (Screen.width <= 0 || Screen.height <= 0)
			return;

		if (m_screenWidth != Screen.width ||
			m_screenHeight != Screen.height)
		{
			UpdateCamera();

			m_screenWidth = Screen.width;
			m_screenHeight = Screen.height;
		}
	}

	public void UpdateCamera()
	{
		// Disable compound UIs from using the layout system
		useGUILayout = false;

		float	screenWidth				= Screen.width;
		float	screenHeight			= Screen.height;
		float	screenHeightRatio		= screenHeight / screenWidth;
		
		const float	DEFAULT_RATIO_HEIGHT_BY_WIDTH		= (DEFAULT_SCREEN_HEIGHT / DEFAULT_SCREEN_WIDTH);


		UIViewport uiViewPort = GetComponent<UIViewport>();
		
		if (uiViewPort != null) // NGUI UI 일 경우
		{
			// Scales the viewport's current fullSize by how much taller the screen is than the
			// reference. For example, a 640x1136 screen has ratio 1.775, which gives a factor of
			// 1.775 / 1.5 ≈ 1.18.
			uiViewPort.fullSize = uiViewPort.fullSize * (screenHeight / screenWidth) / DEFAULT_RATIO_HEIGHT_BY_WIDTH;
		}
		else // UI가 아닌 Camera 일 경우
		{
			if (gameObject.GetComponent<Camera>().orthographic == true)
			{
				float defaultOrthographicSize = DefaultOrthographicSize;

				// Taller-than-reference screens, or either WIDTH_BASE option, grow the size in
				// proportion to the ratio. For example, a default size of 5 on a 1.775 screen
				// becomes 5.92. A 768x1024 screen (ratio 1.333) with WIDTH_BASE shrinks it to
				// 4.44. With CENTER, that screen keeps 5.
				if (cameraOption == CameraOption.WIDTH_BASE_UP || 
					cameraOption == CameraOption.WIDTH_BASE_CENTER ||
					DEFAULT_RATIO_HEIGHT_BY_WIDTH < screenHeightRatio)
				{
					gameObject.GetComponent<Camera>().orthographicSize = 	DefaultOrthographicSize * 
																(screenHeightRatio / DEFAULT_RATIO_HEIGHT_BY_WIDTH);
				}
				else
				{
					gameObject.GetComponent<Camera>().orthographicSize = DefaultOrthographicSize;
				}

				float orthographicSize = gameObject.GetComponent<Camera>().orthographicSize;

				// Extra height in reference-width pixels, used as the horizontal shift. For
				// example, (1.775 − 1.5) × 640 = 176. This value is negative on wider screens.
				float orthographicSizeWidth = 	screenHeightRatio * DEFAULT_SCREEN_WIDTH -
												DEFAULT_RATIO_HEIGHT_BY_WIDTH * DEFAULT_SCREEN_WIDTH;

				// 카메라의 위치를 조정한다.
				Vector3 basePosition = gameObject.transform.position - m_positionOffset;
				Vector3 cameraPosition = basePosition;

				switch (cameraOption)
				{
				case CameraOption.UP:
				case CameraOption.WIDTH_BASE_UP:
					// Moves the camera down by the growth in half-height so the top edge stays
					// where it was with the default size.
					cameraPosition.y -= (orthographicSize - defaultOrthographicSize);
					break;
				case CameraOption.DOWN:
					cameraPosition.y += (orthographicSize - defaultOrthographicSize);
					break;
				case CameraOption.LEFT:
					cameraPosition.x -= orthographicSizeWidth;
					break;
				case CameraOption.RIGHT:
					cameraPosition.x += orthographicSizeWidth;
					break;
				}

				// The offset replaces the one applied last time, so repeated updates do not keep
				// moving the camera.
				m_positionOffset = cameraPosition - basePosition;
				gameObject.transform.position = cameraPosition;
			}
			else
			{
				if (cameraOption == CameraOption.WIDTH_BASE_UP || 
					cameraOption == CameraOption.WIDTH_BASE_CENTER ||
					DEFAULT_RATIO_HEIGHT_BY_WIDTH < screenHeightRatio)
				{
					gameObject.GetComponent<Camera>().fieldOfView = DefaultFov * (screenHeightRatio / DEFAULT_RATIO_HEIGHT_BY_WIDTH);
				}
				else
				{
					gameObject.GetComponent<Camera>().fieldOfView = DefaultFov;
				}


				// 카메라의 위치를 조정한다.
				Vector3 basePosition = gameObject.transform.position - m_positionOffset;
				Vector3 cameraPosition = basePosition;

				// Horizontal and vertical shifts are the extra pixels divided by the new field of
				// view. For example, with a default fov of 60 on a 1.775 screen, fov becomes 71
				// and the vertical shift is 264 / 71 ≈ 3.72.
				float deltaXPositionUnit = (screenHeightRatio * DEFAULT_SCREEN_WIDTH - DEFAULT_RATIO_HEIGHT_BY_WIDTH * DEFAULT_SCREEN_WIDTH) / gameObject.GetComponent<Camera>().fieldOfView;
				float deltaYPositionUnit = (screenHeightRatio * DEFAULT_SCREEN_HEIGHT - DEFAULT_RATIO_HEIGHT_BY_WIDTH * DEFAULT_SCREEN_HEIGHT) / gameObject.GetComponent<Camera>().fieldOfView;

				switch (cameraOption)
				{
					case CameraOption.UP:
					case CameraOption.WIDTH_BASE_UP:
						cameraPosition.y -= (deltaYPositionUnit);
						break;
					case CameraOption.DOWN:
						cameraPosition.y += (deltaYPositionUnit);
						break;
					case CameraOption.LEFT:
						cameraPosition.x -= (deltaXPositionUnit);
						break;
					case CameraOption.RIGHT:
						cameraPosition.x += (deltaXPositionUnit);
						break;
				}

				m_positionOffset = cameraPosition - basePosition;
				gameObject.transform.position = cameraPosition;
			}
		}
	}

	/// <summary>
	/// Re-applies the adjustment to every active CameraResolution found in the scene.
	/// </summary>
	public static void UpdateAllCamera()
	{
		CameraResolution[] cameraResolutionObjects = (FindObjectsOfType(typeof(CameraResolution)) as CameraResolution[]);

		foreach (CameraResolution cameraResolution in cameraResolutionObjects)
		{
			cameraResolution.UpdateCamera();
		}
	}
}
