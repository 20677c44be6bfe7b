/*
 * Drives the gameplay camera. It records its start pose for ResetCam, derives the orthographic
 * screen size in world units, stretches a background sprite to fill that size, and eases toward a
 * target in LateUpdate while following is on. It also wraps EZCameraShake for sustained and
 * one-off shakes. OnSingletonInit has to run before ScreenHeight, ScreenWidth, SmoothCam or
 * ShakeExtraOnce give useful results, because it caches the camera, the shaker and the base size.
 * A single persistent shake instance is reused across StartShakeCam and StopShakeCam.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using FastMobilePostProcessing;
using EZCameraShake;

namespace SydaTia.Game
{
	public class GameCamMgr : TMonoSingleton<GameCamMgr>
	{
		public float ScreenHeight { get { return m_ScreenHeight; } }

		public float ScreenWidth { get { return m_ScreenWidth; } }
		#region fields
		[SerializeField]
		private Transform m_TrsCamTarget;
		[SerializeField]
		private Vector3 m_Offset = new Vector3(0, 0.5f, -2f);
		[SerializeField]
		private float m_SmoothSpeed = 100;

		[SerializeField]
		private FastMobileBloomDOF m_FastPostCamEff;

		[SerializeField]
		Vector3 m_ShakeCamParams = new Vector3(2.0f, 15f, 0.1f);

        [SerializeField]
        private SpriteRenderer sprite;

        private bool m_OpenFollow;

        private Camera m_Cam;
		private CameraShaker m_Shaker;
		private CameraShakeInstance m_ShakeInstance;

        private Vector3 m_OriginPos;
        private Vector3 m_OriginRotate;

        private float m_BaseSize;
		private float m_ScreenHeight;
		private float m_ScreenWidth;
        #endregion

        #region System Functions

        #region public api

        public Camera gameplayCamera { get { return m_Cam; } }

        public Vector3 camPosition
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public override void OnSingletonInit()
        {
            m_OriginPos = transform.position;
            m_OriginRotate = transform.eulerAngles;

            m_Cam = GetComponentInChildren<Camera>();
			m_Shaker = GetComponentInChildren<CameraShaker>();

            m_BaseSize = m_Cam.orthographicSize;
			// Example: an orthographic size of 5 at aspect 0.5625 gives a height of 10 and a width
			// of 5.625 world units.
			m_ScreenHeight = m_BaseSize * 2f;
			m_ScreenWidth = m_ScreenHeight * m_Cam.aspect;

			// The sprite is scaled so its bounds match the screen; for example, a 2 by 4 sprite on
			// the 5.625 by 10 screen above gets a scale of (2.8125, 2.5, 1).
			float heightRate = (m_ScreenHeight / sprite.sprite.bounds.size.y);
			float widthRate = m_ScreenWidth / sprite.sprite.bounds.size.x;

			sprite.transform.localScale = new Vector3(widthRate, heightRate, 1f);

			Log.i("InitCameraMgr");

            if (m_FastPostCamEff == null)
			   m_FastPostCamEff = GetComponentInChildren<FastMobileBloomDOF>();
        }

        public void ResetCam()
        {
            transform.position = m_OriginPos;
            transform.eulerAngles = m_OriginRotate;
        }

        public void SetFollowState(bool state)
        {
            m_OpenFollow = state;
        }

        // Update is called once per frame
        void LateUpdate()
		{
            if (m_TrsCamTarget != null && m_OpenFollow)
            {
                // The target's height is dropped to 0 before the offset is added. Vector3.Lerp
                // clamps t to 1, so with speed 100 and a 0.016 s frame (t = 1.6) the camera lands
                // on the goal in a single frame.
                transform.position = Vector3.Lerp(transform.position, new Vector3(m_TrsCamTarget.position.x, 0f, m_TrsCamTarget.position.z) + m_Offset, m_SmoothSpeed * Time.deltaTime);
            }
        }

		public void SetTargeter(Transform target)
		{
			m_TrsCamTarget = target;
		}

		protected void CleanCam()
		{
			m_ShakeInstance.DeleteOnInactive = true;
			m_ShakeInstance = null;
		}

        public void AddCamTarget(Transform trsTarget)
        {
			m_TrsCamTarget = trsTarget;
        }

		public void StartShakeCam(float magn = 0.1f, float rough = 5, float fadeInTime = 0.2f)
        {
			// The first call creates an instance with DeleteOnInactive off, so it survives
			// fade-outs and later calls only rescale it and fade it back in.
			if(m_ShakeInstance == null)
			{
				m_ShakeInstance = CameraShaker.Instance.StartShake(magn, rough, fadeInTime);
				m_ShakeInstance.DeleteOnInactive = false;
			}
			else
			{
				m_ShakeInstance.ScaleMagnitude = magn;
				m_ShakeInstance.ScaleRoughness = rough;
				m_ShakeInstance.StartFadeIn(fadeInTime);
			}
        }

		public void StopShakeCam(float fadeOutTime = 0.2f)
		{
			if(m_ShakeInstance != null)
			{
				// Fading out keeps the instance, so a later StartShakeCam reuses it.
				m_ShakeInstance.StartFadeOut(fadeOutTime);
			}
		}

		public void SmoothCam(float sizeRate, float duration = 0.3f)
		{
			if(m_Cam != null)
				m_Cam.DOOrthoSize(m_BaseSize*sizeRate, duration);
		}

		public void ShakeExtraOnce(float magn = 0.1f, float rough = 5, float fadeTime = 0.2f)
        {
			// A one-off shake uses the same time for fade in and fade out and takes the shaker's
			// default position and rotation influences.
			var tmp = CameraShaker.Instance.ShakeOnce(magn, rough, fadeTime, fadeTime);
			tmp.PositionInfluence = m_Shaker.DefaultPosInfluence;
			tmp.RotationInfluence = m_Shaker.DefaultRotInfluence;
        }

        #endregion

        #region private api
		void Update()
        {
			// Pressing the right mouse button triggers a one-off shake with magnitude 1, roughness
			// 1 and fade 0.2.
			if (Input.GetMouseButtonDown(1))
            {
				ShakeExtraOnce(1.0f, 1, 0.2f);         
            }
        }
		#endregion

		#endregion
	}
}
