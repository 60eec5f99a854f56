using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Dorterex;
using Dorterex.SuperTiled2Unity;

public class PrincessController : MonoBehaviour
{

    private Animator animator;
    public string animationStateName;

    // Start is called before the first frame update
    void Start()
    {
        this.animator = GetComponent<Animator>();
        this.animator.Play("Idle");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

}
