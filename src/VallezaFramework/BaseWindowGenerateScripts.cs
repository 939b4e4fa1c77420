using UnityEngine;

namespace VallezaFramework
{
    /// <summary>
    /// The editor helper that windows require: in the editor it writes a window's BindUi lines from
    /// its children. It does nothing at run time.
    /// </summary>
    public class BaseWindowGenerateScripts : MonoBehaviour
    {
    }
}
