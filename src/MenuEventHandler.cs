/*
 * Sets the Animator State flag to show or hide a menu panel, and reopens the current menu of any
 * MenuController on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MenuEventHandler : MonoBehaviour
{
    Animator anim;
    MenuController control;
    public bool isDefaultMenu = false;

    void Start()
    {
        anim = GetComponent<Animator>();
        control = GetComponent<MenuController>();
        if(isDefaultMenu)
        {
            _EnableMenu();
        }
    }

    private void OnEnable()
    {
        // On the first enable this runs before Start, so anim is still unset and Start repeats the
        // call.
        if (isDefaultMenu)
        {
            _EnableMenu();
        }
    }

    public void _EnableMenu()
    {
        if (anim)
        {
            anim.SetBool("State", true);
        }

        if (control)
        {
            control.EnableMenu();
        }
    }

    public void _DisableMenu()
    {
        if (anim)
        {
            anim.SetBool("State", false);
        }
    }
}
