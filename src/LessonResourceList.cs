/*
 * Builds the button list for one menu level: the chapters in AppManager.Source, the sections of
 * Chapter, or the videos of Section. It clones a prototype button once per name and stacks the
 * clones downward. A click switches MenuController to the menu registered under the chosen chapter
 * or section name, or plays a video through FrameworkManager. MenuGenerator sets Chapter and
 * Section before it calls Generate, and MenuReturn sends the back button one level up.
 */
using UnityEngine;
using UnityEngine.UI;

public class LessonResourceList : MonoBehaviour
{
    private MenuController controller;
    private Chapters chapter;
    private Sections section;

    public LessonMenuTypeEnum type;
    public GameObject buttonPrototype;
    public RectTransform contentTransform;

    public Chapters Chapter
    {
        get
        {
            return chapter;
        }

        set
        {
            chapter = value;
        }
    }

    public Sections Section
    {
        get
        {
            return section;
        }

        set
        {
            section = value;
        }
    }

    public void Generate(LessonMenuTypeEnum _type, MenuController _controller)
    {
        type = _type;
        controller = _controller;

        string[] names = null;

        switch (type)
        {
            case LessonMenuTypeEnum.Chapters:
                names = new string[AppManager.Instance.Source.chapters.Length];
                for (int i = 0; i < AppManager.Instance.Source.chapters.Length; i++)
                {
                    names[i] = AppManager.Instance.Source.chapters[i].name;
                }
                break;

            case LessonMenuTypeEnum.Sections:
                // The Sections and Videos types need Chapter and Section set before Generate, as
                // MenuGenerator does.
                names = new string[chapter.sections.Length];
                for (int i = 0; i < chapter.sections.Length; i++)
                {
                    names[i] = chapter.sections[i].name;
                }
                break;

            case LessonMenuTypeEnum.Videos:
                names = new string[section.videos.Length];
                for(int i = 0; i < section.videos.Length; i++)
                {
                    names[i] = section.videos[i].title;
                }
                break;
        }

        //Can't generate something without names
        if (names != null && names.Length > 0)
        {
            //Buttons are going to be pasted vertically, so they need to go in some kind of vertical alignment
            RectTransform buttonRect = buttonPrototype.GetComponent<RectTransform>();
            float height = buttonRect.rect.height;
            float y = buttonRect.anchoredPosition.y;

            for (int i = 0; i < names.Length; i++)
            {
                GameObject b = Instantiate(buttonPrototype);
                b.transform.localScale = buttonPrototype.transform.localScale;
                b.transform.SetParent(contentTransform, false);
                // Each clone moves i steps of (y minus the scaled height) from the prototype's
                // spot. With height 40, scale 1 and y -10 the offsets are 0, -50 and -100.
                b.transform.localPosition += new Vector3(0f, (-(height * b.transform.localScale.y) + y) * i, 0f);
                //3 levels deep - and text is a component of the button, so GetComponent() won't find it.
                Text text = b.GetComponentInChildren<Text>();
                text.text = names[i];

                // A copy per iteration gives each listener its own index; capturing i itself would
                // hand every button the final loop value.
                int tempInt = i;
                Button button = b.GetComponent<Button>();
                button.onClick.AddListener(() => { ButtonClicked(tempInt); });
                b.SetActive(true);
            }

            //It should theoretically take into acocunt that the rect scale changes
            contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((height * buttonPrototype.transform.localScale.y) + -y) * (names.Length + 1));
            // The prototype is hidden only after cloning, and each clone was activated on its own.
            buttonPrototype.SetActive(false);
        }
    }

    public void MenuReturn()
    {
        switch(type)
        {
            case LessonMenuTypeEnum.Sections:
                controller.SwitchMenu(MenuGenerator.RootMenuName);
                break;

            case LessonMenuTypeEnum.Videos:
                // A section's video list returns to its chapter's menu, which exists only when
                // there are several chapters; otherwise the sections sit at the root.
                if(AppManager.Instance.Source.chapters.Length > 1)
                {
                    controller.SwitchMenu(chapter.name);
                }
                else
                {
                    controller.SwitchMenu(MenuGenerator.RootMenuName);
                }
                break;
        }
    }

    private void ButtonClicked(int i)
    {
        //Check what type we are, then do the accoridng behaviour
        switch(type)
        {
            case LessonMenuTypeEnum.Chapters:
                //Switch to menu labeled [Chapter Name]
                controller.SwitchMenu(AppManager.Instance.Source.chapters[i].name);
                break;
            case LessonMenuTypeEnum.Sections:
                //Switch to menu labeled [Section Name]
                controller.SwitchMenu(chapter.sections[i].name);
                break;
            case LessonMenuTypeEnum.Videos:
                //Start whatever video is required by passing from here.
                FrameworkManager.Instance.PlayVideo(section.videos[i].number);
                break;
        }
    }
}
