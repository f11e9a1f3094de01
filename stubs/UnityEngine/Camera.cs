// Stand-in for UnityEngine.Camera: a plain perspective camera (looking along its transform's forward) over the
// 1280x720 screen, used only to convert points; nothing is rendered.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public RenderTexture targetTexture { get; set; }
		/// <summary>
		/// Both sizes always come from the screen here, even with a targetTexture set, where Unity
		/// gives the texture's size.
		/// </summary>
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		/// <summary>
		/// Here this is read-only and always 1280/720; Unity's aspect can also be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// the first enabled Camera on an active object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllObjects)
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = p.z, th = TanHalf;
			float nx = z != 0f ? p.x / (z * th * aspect) : 0f, ny = z != 0f ? p.y / (z * th) : 0f;
			return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float z = position.z, th = TanHalf;
			Vector3 p = new Vector3((position.x / pixelWidth * 2f - 1f) * z * th * aspect, (position.y / pixelHeight * 2f - 1f) * z * th, z);
			return transform.position + transform.rotation * p;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}
}
