using UnityEngine;

public class Battle_Map_Grid_Animation : MonoBehaviour
{
    AnimatorStateInfo stateInfo;
    Animator anim;
    ParticleSystem particle;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        // Requires a child named "flash_add" with a ParticleSystem.
        particle = transform.Find("flash_add").GetComponent<ParticleSystem>();
        particle.Play();
    }

    // Update is called once per frame
    void Update()
    {
        stateInfo = anim.GetCurrentAnimatorStateInfo(0);
        // Destroys itself once the layer-0 state has played through once; a looping state would
        // also reach 1.
        if (stateInfo.normalizedTime >= 1.0f)
        {
            Destroy(this.gameObject);
        }
    }
}
