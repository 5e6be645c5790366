/*
 * Three character identifiers, implicitly numbered zero to two in order.
 */
using UnityEngine;

namespace Assets.Scripts.GlobalScripts
{
    public enum Characters
    {
		JACK_LEBECK,
		ALICIA_LEBECK,
		SIGMUND_VON_LAUNBJERG
    }
}
