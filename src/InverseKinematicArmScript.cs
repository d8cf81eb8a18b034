/*
 * Marks an enemy arm that follows its target by inverse kinematics; EnemyBodyScript disables it
 * when the enemy dies and the body goes to ragdoll.
 */
using UnityEngine;

[System.Serializable]
public class InverseKinematicArmScript : MonoBehaviour {
}
