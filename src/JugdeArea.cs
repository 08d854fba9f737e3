using UnityEngine;

/// <summary>
/// The area a trap judges its contacts in; it holds no behaviour of its own.
/// </summary>
public class JugdeArea : MonoBehaviour
{
}
