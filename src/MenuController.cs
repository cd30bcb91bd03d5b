/*
 * Tracks by key which generated menu should be open, and drives the menus' Animator State flags.
 * SwitchMenu only records the key. Update then closes the previous menu and opens the new one once
 * its Animator is initialized. The back button leaves for mainMenu from the root, and otherwise
 * asks the open LessonResourceList to go up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MenuGenerator))]
public class MenuController : MonoBehaviour
{
    public string currentMenu = string.Empty;
    public string lastMenu = string.Empty;

    Dictionary<string, GameObject> menus = new Dictionary<string, GameObject>();
    LessonResourceList currentMenuList;
    MenuGenerator menuGenerator;

    /*Enabling menu controller from the UnityUI does not allow a reference to the object, so need to do it this way*/
    public MenuEventHandler mainMenu;
    public MenuEventHandler thisMenu;

    Animator target;

    public void AddMenu(string key, GameObject menu)
    {
        // Dictionary.Add throws on a repeated key, so two chapters or sections that share a name,
        // or one named RootMenu, fail here.
        menus.Add(key, menu);
    }

    public void SwitchMenu(string menuKey)
    {
        Debug.Log(menuKey);
        currentMenu = menuKey;
    }

    public void EnableMenu()
    {
        // Clearing lastMenu makes Update replay the open transition even when currentMenu is
        // unchanged.
        lastMenu = string.Empty;
        SwitchMenu(currentMenu);
    }

    public void EVENT_BackButton()
    {
        //If we are the root menu
        if (currentMenu == MenuGenerator.RootMenuName)
        {
            thisMenu._DisableMenu();
            mainMenu._EnableMenu();
        }
        else
        {
            if (currentMenuList)
            {
                currentMenuList.MenuReturn();
            }
        }
    }

    // Use this for initialization
    IEnumerator Start()
    {
        menuGenerator = GetComponent<MenuGenerator>();

        while (!AppManager.Instance.isReady)
        {
            yield return new WaitForEndOfFrame();
        }
        //Generate chapters/"names"
        menuGenerator.Generate();
    }

    // Update is called once per frame
    void Update()
    {
        if(currentMenu != lastMenu)
        {
            target = null;
            if(lastMenu != string.Empty && menus.ContainsKey(lastMenu))
            {
                target = menus[lastMenu].GetComponent<Animator>();
                if(target && target.isInitialized)
                {
                    target.SetBool("State", false);
                }
                
            }

            if(currentMenu != string.Empty && menus.ContainsKey(currentMenu))
            {
                target = menus[currentMenu].GetComponent<Animator>();
                if (target && target.isInitialized)
                {
                    // currentMenuList is the list that the back button uses.
                    currentMenuList = menus[currentMenu].GetComponent<LessonResourceList>();
                    target.SetBool("State", true);
                    // lastMenu advances only after the open succeeds, so an uninitialized Animator
                    // is retried on the next frame.
                    lastMenu = currentMenu;
                }
            }
        }
    }
}
