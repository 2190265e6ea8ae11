/*
 * JSON envelope of a server reply: a status code and its payload.
 */
using System;
using UnityEngine;
// Json模型
namespace Albevo.Net
{
    [Serializable]
    public class NetData
    {
        public int status;
        public object data;
    }
}
