/*
 * Fills one info page from a key. FirstInit sets the localized title and text and tilts the
 * picture randomly. LoadResource loads the picture and bug-icon textures from Resources once, then
 * adjusts the layout. Init does both; Bugopedia calls FirstInit while building a tab and
 * LoadResource when a page is centered or comes next.
 */
using UnityEngine;

public class InfoPage : MonoBehaviour
{
    public UILabel title;
    public UILabel textBody;
    public UITexture pic;
    public UITexture bugIcon;

    [HideInInspector]
    public int index;
    protected string id;

    /// <summary>
    /// Keeps LoadResource to a single load per page.
    /// </summary>
    private bool resLoad;
    public float rotateRange = 5f;

    public virtual void Init(string idObj) 
    {
        FirstInit(idObj);

        LoadResource();
    }

    public virtual void FirstInit(string idObj)
    {
        this.id = idObj;
        // Every page type, subclasses included, uses the Hint_ key prefix for its title and
        // description.
        title.text = Localization.Get("Hint_"+id+"_Title").ToUpper();
        textBody.text = Localization.Get("Hint_"+id+"_Description");
        // The tilt is a random angle within ±rotateRange degrees about the view axis.
        pic.transform.Rotate(Vector3.forward, Random.Range(-rotateRange, rotateRange));
    }

    public void LoadResource()
    {
        if (!resLoad)
        {
            resLoad = true;
            // The id is used as the file name under each Resources folder. A missing texture
            // yields null.
            pic.mainTexture = Resources.Load("Bugopedia assets/" + id, typeof(Texture)) as Texture;
            if (bugIcon != null) {
                bugIcon.mainTexture = Resources.Load("BugsIcons/"+id, typeof(Texture)) as Texture;
            }
            RepositionElements();
        }
    }

    /// <summary>
    /// For titles of 13 or more characters, replaces the tilt with exactly rotateRange degrees and
    /// lowers the picture 45 units. Each call lowers it again.
    /// </summary>
    public void PicPos()
    {
        if (title.text.Length >= 13)
        {
            pic.transform.rotation = Quaternion.identity;
            pic.transform.Rotate(Vector3.forward, rotateRange);
            pic.transform.localPosition += new Vector3(0, -45, 0);           
        }
    }

    protected virtual void RepositionElements()
    {
        // With no bug icon texture, the title moves 105 left into the icon's place and the body
        // moves up 90; the anchors are cleared so NGUI does not undo the move. A page with no bug
        // icon keeps its layout.
        if (bugIcon == null || bugIcon.mainTexture != null)
        {
            return;
        }
        else {
            Vector3 pos = bugIcon.transform.localPosition - new Vector3(105, 0, 0);
            bugIcon.gameObject.SetActive(false);
            title.transform.localPosition = pos;

            textBody.topAnchor.target = null;
            textBody.bottomAnchor.target = null;
            textBody.leftAnchor.target = null;
            textBody.rightAnchor.target = null;
            textBody.transform.localPosition += new Vector3(0, 90, 0);
        }
    }
}
