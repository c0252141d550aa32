/*
 * Declares a generic callback that receives a result constrained to the Result interface.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
    public interface ResultCallback<R> where R : Result {
        void onResult(R arg_Result_1);
    }
}
