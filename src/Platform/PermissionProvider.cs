using System;
using UnityEngine;

namespace Platform.Android {
    public class PermissionProvider : MonoBehaviour {
        /// <summary>
        /// Answers true when writing to storage is permitted, else asks the device and answers
        /// with its reply.
        /// </summary>
        public void VerifyStorage(Action<bool> onResult) {
            if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
                onResult(true);
                return;
            }
            UniAndroidPermission.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE, () => onResult(true), () => onResult(false));
        }
    }
}
