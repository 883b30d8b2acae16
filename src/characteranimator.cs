/*
 * Every frame in which this object's CharacterController has a nonzero velocity, the Run state is
 * played on the animator of the Model_Hands object. That object is looked up once in Start.
 */
using UnityEngine;

public class characteranimator : MonoBehaviour {
    CharacterController M_Character;
    private Animator animator;
    int i;
    public int weaponST;
    // Use this for initialization
    void Start () {
        animator = GameObject.Find("Model_Hands").GetComponent<Animator>();
        M_Character = gameObject.GetComponent<CharacterController>();
        
	}
	
	// Update is called once per frame
	void Update () {
        {
            i--;
			if (M_Character.velocity.magnitude > 0)
			{
				animator.Play("Run");
			}
			else {
					if (M_Character.velocity.magnitude < 0)
					{
						animator.Play("Walking_back");
					}	
			}
        }
    }
}
