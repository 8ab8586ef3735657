// Stand-in for Unity's Unity.Mathematics package: only the quaternion that src/ uses.
namespace Unity.Mathematics
{
    public record struct quaternion(float x, float y, float z, float w)
    {
        public static readonly quaternion identity = new quaternion(0, 0, 0, 1);

        public static implicit operator UnityEngine.Quaternion(quaternion q) => new UnityEngine.Quaternion(q.x, q.y, q.z, q.w);
    }
}
