/*
 * MonoBehaviour that declares no members, so attaching it adds no behaviour.
 */
using UnityEngine;

public class VillageEnvents : MonoBehaviour
{
}
