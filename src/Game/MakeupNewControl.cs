using UnityEngine;
using ZenmeNia;

namespace Game
{
    // The makeup scenes' control of the role's face.
    public class MakeupNewControl : MonoBehaviour
    {
        // Gives the role's eyes a colour of the makeup scenes' eye colours, at random. The colours and their painting come
        // with the makeup scenes ([makeup]); until they are in the build there is none to give, and the eyes stay.
        public static void SetRandomEye(TallenorRoleEntity role)
        {
        }
    }
}
