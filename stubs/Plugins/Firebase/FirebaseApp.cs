// Stand-in for the Firebase app SDK (Firebase.FirebaseApp, Firebase.DependencyStatus): there are
// no native dependencies to fix here, so the check answers Available from a worker thread.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Debug.Log("Firebase: CheckAndFixDependenciesAsync");
            return Task.Run(() => DependencyStatus.Available);
        }
    }
}
