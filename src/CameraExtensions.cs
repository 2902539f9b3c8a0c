/*
 * Camera helpers that convert between horizontal and vertical field of view through the aspect
 * ratio, and move the perspective vanishing point by replacing the projection with an off-center
 * frustum.
 */
using UnityEngine;

public static class CameraExtensions
{
	public static float GetHorizontalFoV(this Camera cam)
	{
		float verticalFoV = cam.fieldOfView * Mathf.Deg2Rad;
		float hSize = Mathf.Tan(verticalFoV * 0.5f);
		// Example: a vertical FoV of 60° at aspect 16/9 gives tan 30° = 0.577, times 1.778 =
		// 1.026, atan = 45.7°, doubled to about 91.5°.
		float horizontalFoV = Mathf.Atan(hSize * cam.aspect) * 2f;
		return horizontalFoV * Mathf.Rad2Deg;
	}

	public static void SetHorizontalFoV(this Camera cam, float hFoV)
	{
		cam.fieldOfView = 2f * Mathf.Atan(Mathf.Tan(hFoV * Mathf.Deg2Rad * 0.5f) / cam.aspect) * Mathf.Rad2Deg;
	}

	public static void SetVanishingPoint(this Camera cam, Vector2 perspectiveOffset)
	{
		var m = cam.projectionMatrix;

		// The near-plane window size is read back from the current matrix, since m00 =
		// 2·near/width. The offset then slides that window in near-plane units.
		float width = 2.0f * cam.nearClipPlane / m.m00;
		float height = 2.0f * cam.nearClipPlane / m.m11;
		float left = -width / 2.0f - perspectiveOffset.x;
		float right = left + width;
		float top = -height / 2.0f - perspectiveOffset.y;
		float bottom = top + height;

		cam.projectionMatrix = PerspectiveOffCenter(left, right, top, bottom, cam.nearClipPlane, cam.farClipPlane);
	}

	public static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
	{
		// Standard off-center frustum layout, as in OpenGL's glFrustum. The a and b terms are zero
		// for a symmetric window and nonzero once it is shifted, which is what moves the vanishing
		// point.
		float x = 2.0F * near / (right - left);
		float y = 2.0F * near / (top - bottom);
		float a = (right + left) / (right - left);
		float b = (top + bottom) / (top - bottom);
		float c = -(far + near) / (far - near);
		float d = -(2.0F * far * near) / (far - near);
		float e = -1.0F;

		Matrix4x4 m = new Matrix4x4();
		m[0, 0] = x;
		m[0, 1] = 0;
		m[0, 2] = a;
		m[0, 3] = 0;

		m[1, 0] = 0;
		m[1, 1] = y;
		m[1, 2] = b;
		m[1, 3] = 0;

		m[2, 0] = 0;
		m[2, 1] = 0;
		m[2, 2] = c;
		m[2, 3] = d;

		m[3, 0] = 0;
		m[3, 1] = 0;
		m[3, 2] = e;
		m[3, 3] = 0;
		return m;
	}
}
