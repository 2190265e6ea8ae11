/*
 * Shapes of the server reply envelope (status, tokens, untyped data) and of a single-rank reply.
 */
using System;
using UnityEngine;

namespace Albevo.Data
{
    [System.Serializable]
    public class PackerData
    {
        public int status;
        public string htoken;
        public string token;
        public object data;
    }

    [System.Serializable]
    public class DataData
    {
        public int rank;
    }
}
