/*
 * Drives the "more" menu. Awake stores a static instance, wires the menu buttons and display
 * toggles, and sets up the file, help and product panels. Toggles write display flags into
 * SettingParas and redraw with freshAllLines. Opening and saving files need isSeniorAccount; other
 * accounts get a purchase prompt. Panels open over a cover and their close buttons hide panel and
 * cover after a 0.1 s delay; alert windows go through lastWindow so only the latest stays tracked.
 */
using UnityEngine;
using UnityEngine.UI;
using InterfaceClass;

public class MoreContainerCtrl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is only valid once this component has awoken.
    /// </summary>
    public static MoreContainerCtrl moreContainerCtrl;
    public GameObject cover;
    public GameObject moreContainer;
    public GameObject moreAppsContainer;
    public GameObject fileContainer;
    public GameObject helpInstructionsContainer;
    public GameObject productsContainer;
    public Button helpBtn;
    public Button fileBtn;
    public Button moreBtn;
    public Button openBtn;
    public Button saveBtn;
    public Button productsContainerBtn;
    public Button helpInstructionsContainerBtn;
    public Button moreAppsContainerBtn;
    private AlertWindow m_lastWindow;
    /// <summary>
    /// Assigning a new window destroys the previously tracked one, so repeated menu clicks do not
    /// stack windows.
    /// </summary>
    private AlertWindow lastWindow
    {
        get
        {
            return m_lastWindow;
        }
        set
        {
            if (m_lastWindow != null)
            {
                m_lastWindow.destroy2();
            }
            m_lastWindow = value;
        }
    }

    void Awake()
    {
        moreContainerCtrl = this;
        // The children are found by name (Btn1 to Btn4, Toggle1 to Toggle3); renaming them in the
        // hierarchy breaks this lookup.
        moreContainer.transform.Find("Btn1").GetComponent<Button>().onClick.AddListener(popItems1Clicked);
        moreContainer.transform.Find("Btn2").GetComponent<Button>().onClick.AddListener(popItems2Clicked);
        moreContainer.transform.Find("Btn3").GetComponent<Button>().onClick.AddListener(popItems3Clicked);
        moreContainer.transform.Find("Btn4").GetComponent<Button>().onClick.AddListener(popItems4Clicked);
        moreContainer.transform.Find("Toggle1").GetComponent<Toggle>().onValueChanged.AddListener(memberNoToggleChanged);
        moreContainer.transform.Find("Toggle2").GetComponent<Toggle>().onValueChanged.AddListener(loadToggleChanged);
        moreContainer.transform.Find("Toggle3").GetComponent<Toggle>().onValueChanged.AddListener(forceToggleChanged);
        // More-apps items are created once here, while help and open-file items are rebuilt on
        // each click.
        ProductsItemFactory.createProductsItems(ProductsItemFactory.ProductsItemType.MoreAppsItem);

        // The toggles are synced from SettingParas only when the menu opens; setting isOn to a
        // different value fires the listeners above, which write the same value back and redraw
        // the lines.
        moreBtn.onClick.AddListener(() =>
        {
            if (!moreContainer.activeInHierarchy)
            {
                // The toggles show the settings read back at start.
                moreContainer.transform.Find("Toggle1").GetComponent<Toggle>().isOn = SettingParas.isShowMemberNo;
                moreContainer.transform.Find("Toggle2").GetComponent<Toggle>().isOn = SettingParas.isShowLoad;
                moreContainer.transform.Find("Toggle3").GetComponent<Toggle>().isOn = SettingParas.isShowForceLabel;
                moreContainer.SetActive(true);
            }
        });
        helpBtn.onClick.AddListener(() =>
        {
            // Existing children are destroyed before regeneration so repeated clicks do not
            // duplicate the items.
            Transform content = helpInstructionsContainer.transform.Find("ScrollRect/Content");
            for (int i = 0; i < content.childCount; i++)
            {
                Destroy(content.GetChild(i).gameObject);
            }
            cover.SetActive(true);
            ProductsItemFactory.createProductsItems(ProductsItemFactory.ProductsItemType.HelpInstructionsItem);
        });
        fileBtn.onClick.AddListener(() =>
        {
            if (SettingParas.isSeniorAccount)
            {
                if (!fileContainer.activeInHierarchy)
                {
                    fileContainer.SetActive(true);
                }
            }
            else
            {
                // Non-senior accounts get an alert whose button starts the purchase through the
                // PurchaseManager on the object named GameManager.
                AlertWindow content = new AlertWindow(true);
                content.setElement("打开保存为高级功能\n请花点小钱支持一下我们吧~\n一次购买即可永久解锁所有功能", "购买");
                content.setLabelBigSize();
                content.addListener1(() =>
                {
                    GameObject.Find("GameManager").GetComponent<PurchaseManager>().OnPurchaseClicked();
                });
            }
        });
        openBtn.onClick.AddListener(() =>
        {
            Transform content = productsContainer.transform.Find("ScrollRect/Content");
            for (int i = 0; i < content.childCount; i++)
            {
                Destroy(content.GetChild(i).gameObject);
            }
            fileContainer.SetActive(false);
            cover.SetActive(true);
            ProductsItemFactory.createProductsItems(ProductsItemFactory.ProductsItemType.OpenFilesItem);
        });
        saveBtn.onClick.AddListener(() =>
        {
            fileContainer.SetActive(false);
            // The input field is taken from the new alert window; its second button logs an
            // analytics event and saves using the typed name.
            AlertWindow window = new AlertWindow(true);
            window.setElementAndAddInput("<size=50>请输入文件名</size>\n该文件名将作为您对文件的标识，\n帮助您识别此文件\n", "Standard", null);
            InputField input = window.gameObject.GetComponentInChildren<InputField>();
            window.addListener2(() =>
            {
                Umeng.Analytics.Event("SaveFile");
                GameManager.gameManager.saveFile(input.text);
            });
        });
        productsContainerBtn.onClick.AddListener(productsContainerBtnClicked);
        helpInstructionsContainerBtn.onClick.AddListener(helpInstructionsContainerBtnClicked);
        moreAppsContainerBtn.onClick.AddListener(moreAppsContainerBtnClicked);
    }

    void popItems1Clicked()
    {
        moreContainer.SetActive(false);
        // The about window's button logs an analytics event and opens SettingParas.officialUrl.
        lastWindow = new AlertWindow(true);
        lastWindow.setElement("<size=56>结构大师 v1.5.0</size>\n新浪官方微博: 结构大师V\n邮箱:contact@mail.example\n欢迎联系作者，提出您的意见或疑问", "前往官方微博");
        lastWindow.addListener1(new UnityEngine.Events.UnityAction(aboutWindowBtn1Clicked));
    }

    void aboutWindowBtn1Clicked()
    {
        Umeng.Analytics.Event("Weibo");
        Application.OpenURL(SettingParas.officialUrl);
    }

    void popItems2Clicked()
    {
        moreContainer.SetActive(false);
        cover.SetActive(true);
        moreAppsContainer.SetActive(true);
        // Resets the scroll content so the list opens at its start.
        moreAppsContainer.GetComponentInChildren<ScrollRect>().content.localPosition = Vector3.zero;
    }

    void popItems3Clicked()
    {
        moreContainer.SetActive(false);

        // Senior accounts see a thank-you window offering another reward; others go straight to
        // the purchase flow.
        if (SettingParas.isSeniorAccount)
        {
            lastWindow = new AlertWindow(true);
            lastWindow.setElement("<size=56>谢谢您的支持</size>\n我们将继续以专业和诚意为您服务！\n也可以再次打赏，请我喝一杯12元的咖啡哦~", "再次打赏");
            lastWindow.addListener1(() => GameObject.Find("GameManager").GetComponent<PurchaseManager>().OnRewardBtnClicked());
        }
        else
        {
            GameObject.Find("GameManager").GetComponent<PurchaseManager>().OnPurchaseClicked();
        }
    }
    void popItems4Clicked()
    {
        moreContainer.SetActive(false);
        // Senior accounts get a confirmation window; others get a window whose second button asks
        // PurchaseManager to restore purchases.
        if (SettingParas.isSeniorAccount)
        {
            lastWindow = new AlertWindow(true);
            lastWindow.setElement("<size=56>您已恢复购买了</size>\n我们将继续以专业和诚意为您服务！\n也可以再次打赏，请我喝一杯12元的咖啡哦~", "再次打赏");
            lastWindow.addListener1(() => GameObject.Find("GameManager").GetComponent<PurchaseManager>().OnRewardBtnClicked());
        }
        else
        {
            lastWindow = new AlertWindow(true);
            lastWindow.setElement("请再次确认该账号是否曾经购买过高级功能\n点击“确定”后将向Google Play发起恢复购买请求");
            lastWindow.setLabelBigSize();
            lastWindow.addListener2(() =>
            {
                GameObject.Find("GameManager").GetComponent<PurchaseManager>().OnRestoreClicked();
            });
        }
    }
    /// <summary>
    /// Each display toggle stores its flag and redraws all lines so the change shows at once.
    /// </summary>
    void memberNoToggleChanged(bool value)
    {
        SettingParas.isShowMemberNo = value;
        GameManager.gameManager.freshAllLines();
    }

    void loadToggleChanged(bool value)
    {
        SettingParas.isShowLoad = value;
        GameManager.gameManager.freshAllLines();
    }

    void forceToggleChanged(bool value)
    {
        SettingParas.isShowForceLabel = value;
        GameManager.gameManager.freshAllLines();
    }

    /// <summary>
    /// 文件容器中的关闭按钮点击后
    /// </summary>
    public void productsContainerBtnClicked()
    {
        // Invoke finds the target by its method name string, so renaming
        // productsContainerBhClicked1 would break this call without a compile error; the two close
        // buttons below work the same way.
        Invoke("productsContainerBtnClicked1", 0.1f);
    }
	
	void productsContainerBtnClicked1()
    {
        productsContainer.SetActive(false);
        cover.SetActive(false);
    }

    /// <summary>
    /// 帮助指南容器中的关闭按钮点击后
    /// </summary>
    public void helpInstructionsContainerBtnClicked()
    {
        Invoke("helpInstructionsContainerBtnClicked1", 0.1f);
    }
    void helpInstructionsContainerBtnClicked1()
    {
        helpInstructionsContainer.SetActive(false);
        cover.SetActive(false);
    }

    /// <summary>
    /// 更多软件容器中的关闭按钮点击后
    /// </summary>
    public void moreAppsContainerBtnClicked()
    {
        Invoke("moreAppsContainerBtnClicked1", 0.1f);
    }
    void moreAppsContainerBtnClicked1()
    {
        moreAppsContainer.SetActive(false);
        cover.SetActive(false);
    }
}
