// Stand-in for the Unity engine (UnityEngine): GeometryUtility, the planes of a camera's view.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far planes of the camera's view, their normals pointing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            float near = camera.nearClipPlane;
            float far = camera.farClipPlane;
            Vector3 Corner(float x, float y, float z) => camera.ViewportToWorldPoint(new Vector3(x, y, z));
            Vector3 nearBottomLeft = Corner(0f, 0f, near), nearTopLeft = Corner(0f, 1f, near);
            Vector3 nearTopRight = Corner(1f, 1f, near), nearBottomRight = Corner(1f, 0f, near);
            Vector3 farBottomLeft = Corner(0f, 0f, far), farTopLeft = Corner(0f, 1f, far);
            Vector3 farTopRight = Corner(1f, 1f, far), farBottomRight = Corner(1f, 0f, far);
            Vector3 inside = Corner(0.5f, 0.5f, (near + far) * 0.5f);
            var planes = new[]
            {
                new Plane(nearBottomLeft, nearTopLeft, farTopLeft),
                new Plane(nearBottomRight, nearTopRight, farTopRight),
                new Plane(nearBottomLeft, nearBottomRight, farBottomRight),
                new Plane(nearTopLeft, nearTopRight, farTopRight),
                new Plane(nearBottomLeft, nearTopLeft, nearTopRight),
                new Plane(farBottomLeft, farTopLeft, farTopRight)
            };
            for (int i = 0; i < planes.Length; i++)
            {
                if (planes[i].GetDistanceToPoint(inside) < 0f)
                {
                    planes[i].Flip();
                }
            }
            return planes;
        }
    }
}
