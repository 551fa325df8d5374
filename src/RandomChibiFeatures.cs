/*
 * Picks and applies a random look for a character. randomizeFeatures draws an index for clothes,
 * skin, face, eye type and colour, hair set and colour, and each of three accessories, then calls
 * SetIndexMaterials. SetIndexMaterials turns on only the chosen child objects and assigns the
 * materials those indices select from the Inspector-filled lists. The indices are public
 * properties, so other code can also write them and then call SetIndexMaterials directly.
 * isMaterialsSet starts false in Awake and becomes true at the end of each SetIndexMaterials call
 * that runs to completion.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomChibiFeatures : MonoBehaviour
{
    [SerializeField] SkinnedMeshRenderer currentClothesMat;
    [SerializeField] SkinnedMeshRenderer currentClothesBottomMat;
    [SerializeField] List<Material> clothesMats;

    [Space]
    [SerializeField] SkinnedMeshRenderer currentSkinMat;
    [SerializeField] List<Material> skinMats;

    [SerializeField] List<GameObject> faces;
    /// <summary>
    /// Rebuilt on every SetIndexMaterials call, with one renderer for each entry in faces, in the
    /// same order.
    /// </summary>
    List<SkinnedMeshRenderer> faceRenderer { set; get; }

    [Space]
    [SerializeField] List<GameObject> eyeSetsL;
    [SerializeField] List<GameObject> eyeSetsR;

    /// <summary>
    /// There is one eye colour list for each eye type: eyeTypeIndex picks the list and
    /// eyeColorIndex picks the entry, so eyeColorIndex must be in range for whichever list is
    /// chosen.
    /// </summary>
    [SerializeField] List<Material> eyeMats00;
    [SerializeField] List<Material> eyeMats01;
    [SerializeField] List<Material> eyeMats02;
    [SerializeField] List<Material> eyeMats03;

    /// <summary>
    /// Within each handled eye type, both eyes take their material from the same list at the same
    /// index.
    /// </summary>
    Material currentEyeMatL { set; get; }
    Material currentEyeMatR { set; get; }

    [Space]
    [SerializeField] List<GameObject> hairSets;

    [SerializeField] SkinnedMeshRenderer currentHairBaseMat00;
    [SerializeField] SkinnedMeshRenderer currentHairFrontMat00;
    [SerializeField] List<Material> hairMats00;

    [SerializeField] SkinnedMeshRenderer currentHairBaseMat01;
    [SerializeField] SkinnedMeshRenderer currentHairFrontMat01;
    [SerializeField] List<Material> hairMats01;

    [SerializeField] SkinnedMeshRenderer currentHairBaseMat02;
    [SerializeField] SkinnedMeshRenderer currentHairFrontMat02;
    [SerializeField] List<Material> hairMats02;

    [SerializeField] SkinnedMeshRenderer currentHairBaseMat03;
    [SerializeField] SkinnedMeshRenderer currentHairFrontMat03;
    [SerializeField] List<Material> hairMats03;

    [SerializeField] SkinnedMeshRenderer currentHairBaseMat04;
    [SerializeField] SkinnedMeshRenderer currentHairFrontMat04;
    [SerializeField] List<Material> hairMats04;

    [Space]
    [SerializeField] bool isDisableRibbon;
    /// <summary>
    /// accSets entries 0, 1 and 2 are switched on together with currentAccMat00, 01 and 02, so the
    /// list needs at least three entries when those renderers are assigned.
    /// </summary>
    [SerializeField] List<GameObject> accSets;

    [SerializeField] SkinnedMeshRenderer currentAccMat00;
    [SerializeField] List<Material> accMats00;

    [SerializeField] SkinnedMeshRenderer currentAccMat01;
    [SerializeField] List<Material> accMats01;

    [SerializeField] MeshRenderer currentAccMat02;
    [SerializeField] List<Material> accMats02;



    public int currentClothesMatIndex { get; set; }
    public int currentClothesBottomMatIndex { get; set; }

    public int skinColorIndex { get; set; }

    public int faceIndex { get; set; }

    public int eyeColorIndex { get; set; }
    public int eyeTypeIndex { get; set; }

    public int hairSetIndex { get; set; }
    public int hairSetColor { get; set; }

    public int acc0Index { get; set; }
    public int acc1Index { get; set; }
    public int acc2Index { get; set; }

    public bool isShowAcc0 { get; set; }
    public bool isShowAcc1 { get; set; }
    public bool isShowAcc2 { get; set; }

    public bool isMaterialsSet { get; set; }

    /// <summary>
    /// Awake runs once, on creation, so a randomizeFeatures call right after instantiation keeps
    /// its flag.
    /// </summary>
    private void Awake()
    {
        isMaterialsSet = false;
    }

    public void SetIndexMaterials()
    {
        // Each index must lie within its list. An index outside it throws here, and the later
        // features are then not applied. The top and bottom both draw from the same clothesMats
        // list.
        currentClothesMat.material = clothesMats[currentClothesMatIndex];
        // The bottom renderer is optional. When it is unassigned, its index goes unused.
        if (currentClothesBottomMat)
        {
            currentClothesBottomMat.material = clothesMats[currentClothesBottomMatIndex];
        }

        currentSkinMat.material = skinMats[skinColorIndex];

        // Every face gets the current skin material, inactive faces included.
        faceRenderer = new List<SkinnedMeshRenderer>();
        for (int i = 0; i < faces.Count; i++)
        {
            faces[i].SetActive(faceIndex == i);

            faceRenderer.Add(faces[i].GetComponent<SkinnedMeshRenderer>());
            faceRenderer[i].material = currentSkinMat.material;
        }

        for (int i = 0; i < eyeSetsL.Count; i++)
        {
            eyeSetsL[i].SetActive(i == eyeTypeIndex);
        }
        for (int i = 0; i < eyeSetsR.Count; i++)
        {
            eyeSetsR[i].SetActive(i == eyeTypeIndex);
        }

        // Only eye types 0 to 3 have a material list. For any other eyeTypeIndex, the eye material
        // properties keep whatever value they held before.
        switch (eyeTypeIndex)
        {
            case 0:
                currentEyeMatL = eyeMats00[eyeColorIndex];
                currentEyeMatR = eyeMats00[eyeColorIndex];
                break;

            case 1:
                currentEyeMatL = eyeMats01[eyeColorIndex];
                currentEyeMatR = eyeMats01[eyeColorIndex];
                break;

            case 2:
                currentEyeMatL = eyeMats02[eyeColorIndex];
                currentEyeMatR = eyeMats02[eyeColorIndex];
                break;

            case 3:
                currentEyeMatL = eyeMats03[eyeColorIndex];
                currentEyeMatR = eyeMats03[eyeColorIndex];
                break;
        }
        // Only the active eye pair receives the material, so eyeTypeIndex must be a valid index
        // into both eyeSetsL and eyeSetsR.
        eyeSetsL[eyeTypeIndex].GetComponent<Renderer>().material = currentEyeMatL;
        eyeSetsR[eyeTypeIndex].GetComponent<Renderer>().material = currentEyeMatR;

        for (int i = 0; i < hairSets.Count; i++)
        {
            hairSets[i].SetActive(i == hairSetIndex);
        }
        // The chosen set's base and front renderers share one material. If the set's base renderer
        // is unassigned, the set is shown with no material change. The front renderer must be
        // assigned whenever the base one is.
        switch (hairSetIndex)
        {
            case 0:
                if (currentHairBaseMat00)
                {
                    currentHairBaseMat00.material = hairMats00[hairSetColor];
                    currentHairFrontMat00.material = hairMats00[hairSetColor];
                }
                break;

            case 1:
                if (currentHairBaseMat01)
                {
                    currentHairBaseMat01.material = hairMats01[hairSetColor];
                    currentHairFrontMat01.material = hairMats01[hairSetColor];
                }
                break;

            case 2:
                if (currentHairBaseMat02)
                {
                    currentHairBaseMat02.material = hairMats02[hairSetColor];
                    currentHairFrontMat02.material = hairMats02[hairSetColor];
                }
                break;

            case 3:
                if (currentHairBaseMat03)
                {
                    currentHairBaseMat03.material = hairMats03[hairSetColor];
                    currentHairFrontMat03.material = hairMats03[hairSetColor];
                }
                break;

            case 4:
                if (currentHairBaseMat04)
                {
                    currentHairBaseMat04.material = hairMats04[hairSetColor];
                    currentHairFrontMat04.material = hairMats04[hairSetColor];
                }
                break;
        }

        // Every accessory is switched off first, so one left on by an earlier call stays off
        // unless its flag passes again below.
        for (int i = 0; i < accSets.Count; i++)
        {
            accSets[i].SetActive(false);
        }

        if (currentAccMat00 && isShowAcc0)
        {
            accSets[0].SetActive(true);
            currentAccMat00.material = accMats00[acc0Index];
        }

        // The second accessory also needs isDisableRibbon to be false, so while that field is set
        // it never appears.
        if (currentAccMat01 && isShowAcc1 && !isDisableRibbon)
        {
            accSets[1].SetActive(true);
            currentAccMat01.material = accMats01[acc1Index];
        }

        if (currentAccMat02 && isShowAcc2)
        {
            accSets[2].SetActive(true);
            currentAccMat02.material = accMats02[acc2Index];
        }

        isMaterialsSet = true;
    }

    public void randomizeFeatures()
    {
        // Unity's integer Random.Range excludes its upper bound. With 4 clothes materials, for
        // example, this yields 0 to 3.
        currentClothesMatIndex = Random.Range(0, clothesMats.Count);
        if (currentClothesBottomMat)
        {
            currentClothesBottomMatIndex = Random.Range(0, clothesMats.Count);
        }

        skinColorIndex = Random.Range(0, skinMats.Count);

        faceIndex = Random.Range(0, faces.Count);

        // The colour count comes from eyeMats00 for every eye type. Each of eyeMats01 to eyeMats03
        // must therefore hold at least that many materials for SetIndexMaterials to index into
        // them.
        eyeColorIndex = Random.Range(0, eyeMats00.Count);
        // The eye type is drawn from the left list's count, so eyeSetsR needs at least as many
        // entries.
        eyeTypeIndex = Random.Range(0, eyeSetsL.Count);

        hairSetIndex = Random.Range(0, hairSets.Count);
        // The set is drawn first because the colour range depends on that set's own list. If the
        // set's base renderer is unassigned, hairSetColor keeps its earlier value, and
        // SetIndexMaterials skips the colour for that set.
        switch (hairSetIndex)
        {
            case 0:
                if (currentHairBaseMat00)
                {
                    hairSetColor = Random.Range(0, hairMats00.Count);
                }
                break;

            case 1:
                if (currentHairBaseMat01)
                {
                    hairSetColor = Random.Range(0, hairMats01.Count);
                }
                break;

            case 2:
                if (currentHairBaseMat02)
                {
                    hairSetColor = Random.Range(0, hairMats02.Count);
                }
                break;

            case 3:
                if (currentHairBaseMat03)
                {
                    hairSetColor = Random.Range(0, hairMats03.Count);
                }
                break;

            case 4:
                if (currentHairBaseMat04)
                {
                    hairSetColor = Random.Range(0, hairMats04.Count);
                }
                break;
        }

        // Accessory indices are drawn even when the accessory ends up hidden, so each list needs
        // at least one material.
        acc0Index = Random.Range(0, accMats00.Count);
        acc1Index = Random.Range(0, accMats01.Count);
        acc2Index = Random.Range(0, accMats02.Count);

        // Each accessory shows on its own with a one-in-five chance: Range(0, 5) yields 0 to 4,
        // and only 0 passes. All three appear together on 1 in 125 draws.
        isShowAcc0 = Random.Range(0, 5) == 0;
        isShowAcc1 = Random.Range(0, 5) == 0;
        isShowAcc2 = Random.Range(0, 5) == 0;

        // Applying at the end puts every new index on screen in one pass and sets isMaterialsSet.
        SetIndexMaterials();
    }
}
