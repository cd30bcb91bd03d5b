/*
 * Builds the whole menu tree from AppManager.Source by cloning menuPrototype, filling each clone's
 * LessonResourceList and registering the clone with the MenuController under a key. The shape
 * depends on the counts. Several chapters give a chapter root, one menu per chapter and one video
 * menu per section. One chapter with several sections gives a section root and one video menu per
 * section. One chapter with one section puts its videos at the root. The keys are RootMenu,
 * chapter names and section names, and the lists' buttons use them to switch menus.
 */
using UnityEngine;


[RequireComponent(typeof(MenuController))]
public class MenuGenerator : MonoBehaviour
{
    public GameObject menuPrototype, parentOveride;
    private MenuController controller;

    /// <summary>
    /// Key of the top menu, shared with MenuController and LessonResourceList for back navigation.
    /// </summary>
    public const string RootMenuName = "RootMenu";

    //We need to be generating from the source which is designated at the AppManager.Instance object
    public void Generate()
    {
        bool hasChapters = false;

        controller = GetComponent<MenuController>();

        // Without a prototype nothing is built and currentMenu keeps its value.
        if (menuPrototype != null)
        {
            // Setting this key lets MenuController's Update open the root once its Animator is
            // ready.
            controller.currentMenu = RootMenuName;
            //Calculate menu size based off of first found menu prototype
            Rect menuRect = menuPrototype.transform.GetComponent<RectTransform>().rect;

            GameObject menu = null;
            LessonResourceList list;

            //If there's more than one chapter, we need to generate from chapters
            if(AppManager.Instance.Source.chapters.Length > 1)
            {
                //Lesson -> Chapters -> X
                menu = Instantiate(menuPrototype);
                // Passing false keeps the clone's local values, and then position and scale are
                // copied from the prototype so every menu overlaps it.
                menu.transform.SetParent((parentOveride) ? parentOveride.transform : this.transform, false);
                menu.transform.position = menuPrototype.transform.position;
                menu.transform.localScale = menuPrototype.transform.localScale;
                
                list = menu.GetComponent<LessonResourceList>();
                list.Generate(LessonMenuTypeEnum.Chapters, controller);
                controller.AddMenu(RootMenuName, menu);
                hasChapters = true;
            }
            
            //Lesson -> Chapters
            //Lesson -> Chapters -> X
            Chapters[] chs = AppManager.Instance.Source.chapters;
            
            // For example, three chapters of two sections each register one root, three chapter
            // menus and six video menus, ten in all.
            if(hasChapters)
            {                
                for(int i = 0; i < chs.Length; i++)
                {
                    menu = Instantiate(menuPrototype);
                    menu.transform.SetParent((parentOveride) ? parentOveride.transform : this.transform, false);
                    menu.transform.position = menuPrototype.transform.position;
                    menu.transform.localScale = menuPrototype.transform.localScale;
                    
                    list = menu.GetComponent<LessonResourceList>();
                    list.Chapter = chs[i];
                    list.Generate(LessonMenuTypeEnum.Sections, controller);
                    // Chapter menus go under the chapter name, the key that root buttons and back
                    // navigation from video menus switch to.
                    controller.AddMenu(chs[i].name, menu);

                    Sections[] sections = chs[i].sections;
                    for(int j = 0; j < sections.Length; j++)
                    {
                        menu = Instantiate(menuPrototype);
                        menu.transform.SetParent((parentOveride) ? parentOveride.transform : this.transform, false);
                        menu.transform.position = menuPrototype.transform.position;
                        menu.transform.localScale = menuPrototype.transform.localScale;
                        
                        list = menu.GetComponent<LessonResourceList>();
                        list.Chapter = chs[i];
                        list.Section = sections[j];
                        list.Generate(LessonMenuTypeEnum.Videos, controller);
                        // Video menus go under the section name, the key that the chapter menu's
                        // buttons switch to.
                        controller.AddMenu(sections[j].name, menu);
                    }
                }
            }
            else
            {
                //We have some chapters to go through
                if (chs[0].sections.Length > 1)
                {
                    //Lesson -> X
                    menu = Instantiate(menuPrototype);
                    menu.transform.SetParent((parentOveride) ? parentOveride.transform : this.transform, false);
                    menu.transform.position = menuPrototype.transform.position;
                    menu.transform.localScale = menuPrototype.transform.localScale;
                    
                    list = menu.GetComponent<LessonResourceList>();
                    // This branch reads chs[0], so Source must hold at least one chapter, and the
                    // single-section case below also needs one section.
                    list.Chapter = chs[0];
                    list.Generate(LessonMenuTypeEnum.Sections, controller);
                    // Here the section list is the root, so going back from a video menu lands on
                    // it through RootMenuName.
                    controller.AddMenu(RootMenuName, menu);
                    //Lesson -> Chapters -> X
                    Sections[] sections = chs[0].sections;
                    for (int i = 0; i < sections.Length; i++)
                    {
                        menu = Instantiate(menuPrototype);
                        menu.transform.SetParent((parentOveride) ? parentOveride.transform : this.transform, false);
                        menu.transform.position = menuPrototype.transform.position;
                        menu.transform.localScale = menuPrototype.transform.localScale;
                        
                        list = menu.GetComponent<LessonResourceList>();
                        list.Chapter = chs[0];
                        list.Section = sections[i];
                        list.Generate(LessonMenuTypeEnum.Videos, controller);
                        controller.AddMenu(sections[i].name, menu);
                    }
                }                
                else
                {
                    //If there's only one section, and it has 1 or more videos (it should)
                    menu = Instantiate(menuPrototype);
                    menu.transform.SetParent((parentOveride) ? parentOveride.transform : this.transform, false);
                    menu.transform.position = menuPrototype.transform.position;
                    menu.transform.localScale = menuPrototype.transform.localScale;
                    
                    list = menu.GetComponent<LessonResourceList>();
                    list.Chapter = chs[0];
                    list.Section = chs[0].sections[0];
                    list.Generate(LessonMenuTypeEnum.Videos, controller);
                    // With a single section, the video list itself is the root and no other menus
                    // are registered.
                    controller.AddMenu(RootMenuName, menu);
                }
            }
        }        
    }
}
