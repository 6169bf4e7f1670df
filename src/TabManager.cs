/*
 * Keeps one tab of a group highlighted. Selecting a tab brings its content item to the front of
 * its siblings and recolors every tab as active or inactive through ColorManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tab : MonoBehaviour
{
    public RectTransform tabItem;

    TabManager tabManager;

    public void Init(TabManager _tabManager)
	{
        tabManager = _tabManager;
	}

    public void SelectTab()
	{
        tabManager.SetSelectedTab(this);
	}

    public void SetAsSelectedTab(bool selected)
	{
        Color lColor;
        
        if(selected)
		{
            lColor = ColorManager.Instance.GetColor("active");
        }
		else
		{
            lColor = ColorManager.Instance.GetColor("inactive");
        }

        this.gameObject.GetComponent<Image>().color = lColor;
    }
}

public class TabManager : MonoBehaviour
{
    public List<Tab> tabs = new List<Tab>();

    void Start()
	{
		Init();
	}

	public void Init()
	{
        foreach(Tab lTab in tabs)
		{
            lTab.Init(this);
        }

        // Selects the first tab on start, so the list must hold at least one tab.
        tabs[0].SelectTab();
	}

    public void SetSelectedTab(Tab selectedTab)
	{
        foreach(Tab lTab in tabs)
		{
            if(lTab == selectedTab)
			{
                // Moving the item to the last sibling draws it above the other tab items in the
                // same parent.
                lTab.tabItem.SetAsLastSibling();
            }

            lTab.SetAsSelectedTab(lTab == selectedTab);
        }
	}
}
