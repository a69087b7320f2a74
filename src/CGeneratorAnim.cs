using UnityEngine;

public class CGeneratorAnim : StateMachineBehaviour
{

    public CGeneratorAnim()
    {
        
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        // to avoid problem when change animation from code, deactive the generator after some seconds!
        animator.enabled = false;

    }
}
