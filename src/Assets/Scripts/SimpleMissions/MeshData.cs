using UnityEngine;

// The mesh parts of a mission end marker, on a holder object of their own.
namespace WelbeVel.SimpleMissions
{
    public class MeshData
    {
        readonly GameObject holder = new GameObject("MeshData");

        public MeshFilter GetMeshFilter
        {
            get { return holder.GetComponent<MeshFilter>() ? holder.GetComponent<MeshFilter>() : holder.AddComponent<MeshFilter>(); }
        }

        public MeshRenderer GetMeshRenderer
        {
            get { return holder.GetComponent<MeshRenderer>() ? holder.GetComponent<MeshRenderer>() : holder.AddComponent<MeshRenderer>(); }
        }
    }
}
