// Stand-in for the skid mark script: stores the marks, each linked to the one before it in its
// strip, in a bounded ring; no mesh is built.
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
	public struct Mark
	{
		public Vector3 point, normal;
		public float intensity, width;
		public int lastIndex;
	}
	public int maxMarks = 256;
	public Mark[] marks;
	public int count;

	public int AddSkidMark(Vector3 point, Vector3 normal, float intensity, float width, int lastIndex)
	{
		if (marks == null) marks = new Mark[maxMarks];
		int index = count++ % maxMarks;
		marks[index] = new Mark { point = point, normal = normal, intensity = Mathf.Clamp01(intensity), width = width, lastIndex = lastIndex };
		return index;
	}
}
