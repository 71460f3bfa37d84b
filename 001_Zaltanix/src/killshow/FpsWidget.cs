/*
 * Shows the frame rate measured over half-second windows of real time, and switches itself off
 * outside debug builds.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class FpsWidget : MonoBehaviour
    {
        public TextMeshProUGUI fpsLabel;

        const float fpsMeasurePeriod = 0.5f;
        private int m_FpsAccumulator = 0;
        private float m_FpsNextPeriod = 0;
        private int m_CurrentFps;
        const string display = "{0} FPS";

        void Start()
        {
            m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;

            if (!Debug.isDebugBuild)
            {
                gameObject.SetActive(false);
            }
        }

        void Update()
        {
            m_FpsAccumulator++;
            if (Time.realtimeSinceStartup > m_FpsNextPeriod)
            {
                // Frames counted in the window divided by the window length, e.g. 30 frames in 0.5
                // s gives 60 FPS.
                m_CurrentFps = (int) (m_FpsAccumulator/fpsMeasurePeriod);
                m_FpsAccumulator = 0;
                // Advances by a fixed step instead of restarting from the current time, so windows
                // stay aligned to the first deadline set in Start.
                m_FpsNextPeriod += fpsMeasurePeriod;
                fpsLabel.text = string.Format(display, m_CurrentFps);
            }
        }
    }
}
