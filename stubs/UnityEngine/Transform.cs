// Stand-in for the Unity engine, not Unity's code: transforms and the vector and rotation maths (degrees, Euler
// order Z then X then Y, no scale), done with System.Numerics; only the members the scripts and the start call.
using System;
using System.Collections.Generic;
using System.Globalization;
using Num = System.Numerics;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 up { get => rotation * Vector3.up; }

        /// <summary>
        /// Keeps the world position and rotation, as Unity does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        /// <summary>
        /// Finds a child by name, or a descendant by a path "A/B"; inactive ones too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (var name in path.Split('/'))
            {
                found = found?.children.Find(c => c.gameObject.name == name);
            }
            return found;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return rotation.Inverse() * (point - position);
        }

        /// <summary>
        /// Turns the forward axis to the target, the up axis as near to worldUp as it can be.
        /// </summary>
        public void LookAt(Transform target, Vector3 worldUp)
        {
            Num.Vector3 forward = Num.Vector3.Normalize((target.position - position).Numeric);
            Num.Vector3 right = Num.Vector3.Normalize(Num.Vector3.Cross(worldUp.Numeric, forward));
            Num.Vector3 up = Num.Vector3.Cross(forward, right);
            var matrix = new Num.Matrix4x4(right.X, right.Y, right.Z, 0, up.X, up.Y, up.Z, 0, forward.X, forward.Y, forward.Z, 0, 0, 0, 0, 1);
            rotation = new Quaternion(Num.Quaternion.CreateFromRotationMatrix(matrix));
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get => new Vector2(0, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get => new Vector3(0, 0, 0); }
        public static Vector3 up { get => new Vector3(0, 1, 0); }
        public static Vector3 forward { get => new Vector3(0, 0, 1); }
        internal Num.Vector3 Numeric { get => new Num.Vector3(x, y, z); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).Numeric.Length();
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        private readonly Num.Quaternion q;

        internal Quaternion(Num.Quaternion q)
        {
            this.q = q;
        }

        public static Quaternion identity { get => new Quaternion(Num.Quaternion.Identity); }

        /// <summary>
        /// Degrees, Euler angles in Unity's order (0 to 360).
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                // The terms of the rotation matrix that the three angles are read from.
                float m12 = 2 * (q.Y * q.Z - q.X * q.W), m02 = 2 * (q.X * q.Z + q.Y * q.W), m22 = 1 - 2 * (q.X * q.X + q.Y * q.Y);
                float m10 = 2 * (q.X * q.Y + q.Z * q.W), m11 = 1 - 2 * (q.X * q.X + q.Z * q.Z);
                float m20 = 2 * (q.X * q.Z - q.Y * q.W), m00 = 1 - 2 * (q.Y * q.Y + q.Z * q.Z);
                double x = Math.Asin(Math.Clamp(-m12, -1, 1));
                bool locked = Math.Abs(m12) > 0.99999f;
                double y = locked ? Math.Atan2(-m20, m00) : Math.Atan2(m02, m22);
                double z = locked ? 0 : Math.Atan2(m10, m11);
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
        }

        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            return new Quaternion(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis.Numeric), angle * MathF.PI / 180));
        }

        internal Quaternion Inverse()
        {
            return new Quaternion(Num.Quaternion.Inverse(q));
        }

        private static float Degrees(double radians)
        {
            double degrees = radians * 180 / Math.PI;
            return (float)(degrees < 0 ? degrees + 360 : degrees + 0.0);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion a, Vector3 v)
        {
            Num.Vector3 turned = Num.Vector3.Transform(v.Numeric, a.q);
            return new Vector3(turned.X, turned.Y, turned.Z);
        }
    }
}
