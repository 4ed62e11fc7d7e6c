/*
 * On impact, swaps the weapon's mesh for its cracked pieces and pushes both pieces toward the
 * hero's center. The first piece gets twice the force of the second, and both forces grow with the
 * distance to the hero.
 */
using UnityEngine;

public class WeaponHeroBarcharLogic : WeaponHeroLogic 
{
    public MeshRenderer MainMesh;
    public GameObject CracksObject;

    public Rigidbody Rigid1;
    public Rigidbody Rigid2;

    protected override void OnInit()
    {
        
    }

    protected override void OnFallAnimation()
    {
        MainMesh.enabled = false;
        CracksObject.gameObject.SetActive(true);

        Vector3 addforceDir = _controller.HeroLogic.GetCenterPosition() - this.gameObject.transform.position;
        Rigid1.AddForce(addforceDir * 10f);
        Rigid2.AddForce(addforceDir * 5f);
    }
}
