// Stand-in for the FMOD core API (not rebuilt): the GUID that names an event and the 3D position of a sound.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace FMOD
{
    public readonly record struct GUID(Guid Value)
    {
        /// <summary>No banks are loaded: an event's GUID is derived from its path, the empty path giving the null GUID.</summary>
        internal static GUID Of(string path) =>
            new GUID(string.IsNullOrEmpty(path) ? Guid.Empty : new Guid(MD5.HashData(Encoding.UTF8.GetBytes(path))));
    }

    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }
}
