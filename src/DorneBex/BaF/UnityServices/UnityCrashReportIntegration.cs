/*
 * Declares a MonoBehaviour component with no members of its own.
 */
using UnityEngine;

namespace DorneBex.BaF.UnityServices
{
    public class UnityCrashReportIntegration : MonoBehaviour
    {
    }
}
