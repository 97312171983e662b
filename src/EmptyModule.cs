/*
 * A module asset with no data or behaviour beyond the shared module fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EmptyModule", menuName = "Mode/EmptyModule" , order=1)]
public class EmptyModule : ModulePrototype
{
    
}
