/*
 * Lets a box-selection tool mark a unit through IBoxSelectable by setting its selected and
 * preSelected flags. On every frame in which selected is true, Update passes the selection to the
 * first unit component it finds, checked in the order Villager, Knight, Archer, CatapultScript, by
 * calling that component's MultipleSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ExampleSelectable : MonoBehaviour, IBoxSelectable {

    bool _selected;
    bool _preSelected;

    SpriteRenderer spriteRenderer;
    Image image;
    Text text;

    public bool selected
    {
        get
        {
            return _selected;
        }

        set
        {
            _selected = value;
        }
        }
       
    public bool preSelected
    {
        get
        {
            return _preSelected;
        }

        set
        {
            _preSelected = value;
        }
    }

    // Use this for initialization
    void Start () {
        spriteRenderer = transform.GetComponent<SpriteRenderer>();
        image = transform.GetComponent<Image>();
        text = transform.GetComponent<Text>();
    }
	
	// Update is called once per frame
	void Update () {

        Color spriteCol = Color.white;
        if (preSelected)
        {
            spriteCol = Color.yellow;
        }
        // MultipleSelect runs again on every frame for as long as the flag stays set, not just
        // once when it turns on.
        if (selected)
        {


            if (this.GetComponent<Villager>() != null)
            {
                // A villager inside a gather building is left out of the group selection.
                if (!GetComponent<Villager>().isInGatherBuilding)
                {
                    this.GetComponent<Villager>().MultipleSelect();
                }
            }
            else if (this.GetComponent<Knight>() != null)
            {
                this.GetComponent<Knight>().MultipleSelect();
            }
            else if (this.GetComponent<Archer>() != null)
            {
                this.GetComponent<Archer>().MultipleSelect();
            }
            else if (this.GetComponent<CatapultScript>() != null)
            {
                this.GetComponent<CatapultScript>().MultipleSelect();
            }
        }
    }

    /// <summary>
    /// This explicit interface member lets box-selection code read the object's Transform through
    /// IBoxSelectable.
    /// </summary>
    Transform IBoxSelectable.transform
    {
        get
        {
            return this.transform;
        }
    }
}
