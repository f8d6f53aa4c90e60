// Stand-in for the Suriyun character asset's animator script, which no registry serves: it keeps
// the value set for each parameter ("name,value").
using System.Collections.Generic;
using UnityEngine;

namespace Suriyun
{
    public class AnimatorController : MonoBehaviour
    {
        readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public void SetInt(string _parameter)
        {
            string[] parts = _parameter.Split(',');
            values[parts[0]] = int.Parse(parts[1]);
        }
    }
}
