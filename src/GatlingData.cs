/*
 * Inspector data for a gatling model: shell cases, explosions, avatar, attack trigger and look
 * point.
 */
using UnityEngine;

public class GatlingData : ModelData {
    public GameObject originBulletCaseLeft;
    public GameObject originBulletCaseRight;

    public Avatar MyAvatar;

    public GameObject[] originExplosion;

    public string AttackTrigger;

    public Transform LookPoint;
}
