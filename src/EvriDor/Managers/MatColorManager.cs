/*
 * Produces a stream of block colours that ease through the colour arrays of the ColorData entries
 * supplied by DataSetter, and also sets the background top and bottom colours. OnSingletonInit
 * chooses the test list or the normal list. ResetGradientData then picks a starting entry, a
 * direction and the first colour pair. Each ColorGradient call advances one segment and calls
 * NextGradientRange when a pair is finished. Each new pair starts where the last one ended, so the
 * colour never jumps. ResetGradientData must run before ColorGradient or
 * SetBackgroundColor(false), because both read currentColorData.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace EvriDor.Managers
{
    public class MatColorManager : WSingleton<MatColorManager>
    {


        Color[] backgroundColors;

        List<ColorData> colorDataList; //Get color array from DataSetter(Control in EvriDor).

        ColorData currentColorData; //Current color data.

        Color startColor;

        Color endColor;

        //Index
        int colorListIndex;
        int colorArrayIndex;

        //To determine next target position
        int currentSegment;

        public Color BgTopColor { get; private set; }
        public Color BgBottomColor { get; private set; }
        public Color StackColor { get; private set; }

        /// <summary>
        /// When true, GetColor reads colorArray from its last element backward; the direction is
        /// chosen at random for each ColorData.
        /// </summary>
        bool reverseGradient = false;





        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            backgroundColors = DataSetter.Instance.backgroundColors;
            if (DataSetter.Instance.isColorTesting)
            {
                colorDataList = DataSetter.Instance.testColorDataList;
            }
            else
            {
                colorDataList = DataSetter.Instance.colorDataList;
            }
        }

        /// <summary>
        /// Maps a step index to a colour, mirrored when reverseGradient is set: with four colours,
        /// index 0 gives element 3 and index 1 gives element 2. If no ColorData has been chosen
        /// yet, it returns Color.clear.
        /// </summary>
        Color GetColor(int index)
        {
            if (currentColorData != null)
            {
                if (reverseGradient == false)
                {
                    return currentColorData.colorArray[index];
                }
                else
                {
                    return currentColorData.colorArray[currentColorData.colorArray.Length - 1 - index];
                }
            }
            Debug.LogWarning("Current ColorData not acquired(null)! Will return pure Black");
            return Color.clear;
        }

        public void SetColorDataList(List<ColorData> targetList)
        {
            colorDataList = targetList;
        }

        /// <summary>
        /// Starts a fresh sequence: the first pair is colours 0 and 1 of the chosen entry in the
        /// chosen direction, and StackColor begins at colour 0. setBeginColorData forces the entry
        /// index, but the direction is always random.
        /// </summary>
        public void ResetGradientData()
        {
            //Get random list index
            if (DataSetter.Instance.setBeginColorData)
            { colorListIndex = DataSetter.Instance.beginColorListIndex; }
            else { colorListIndex = Random.Range(0, colorDataList.Count); } //maxExclusive
            //Decide whether use reverse color sequencing
            int rdResult = Random.Range(0, 2); //maxExclusive
            if (rdResult == 0)
            {
                reverseGradient = false;
            }
            else
            {
                reverseGradient = true;
            }
            //Get corresponding list
            currentColorData = colorDataList[colorListIndex];


            //Set start color(Swap!)
            startColor = GetColor(0);
            //Set end color
            endColor = GetColor(1);
            StackColor = startColor;//Set current stack color program will target at.
            //Reset colorArray index
            colorArrayIndex = 1;
            //Reset time progression
            currentSegment = 0;

            Debug.Log("ColorDataList index: " + colorListIndex + " it's colorArray index: " + colorArrayIndex + " isReverse: " + reverseGradient);
        }


        /// <summary>
        /// Random mode takes the top colour at a random index and the bottom colour two places
        /// later, wrapping around: with five colours, index 4 gives bottom index 1. With two
        /// colours the bottom always equals the top. Otherwise both colours come from the current
        /// ColorData.
        /// </summary>
        public void SetBackgroundColor(bool isRandom)
        {
            if (isRandom)
            {
                int rdNum = Random.Range(0, backgroundColors.Length);
                BgTopColor = backgroundColors[rdNum];
                rdNum = ((rdNum + 2) % backgroundColors.Length);
                BgBottomColor = backgroundColors[rdNum];
            }
            else
            {
                BgTopColor = currentColorData.bgTopColor;
                BgBottomColor = currentColorData.bgBottomColor;
            }
        }


        /// <summary>
        /// While colours remain, the end index steps forward. At the last index it switches to a
        /// random ColorData and direction, aims at that entry's colour 0, and sets bgGradient so
        /// the caller can change the background too. With three colours the pairs go 0→1, 1→2, then
        /// 2→the new entry's 0.
        /// </summary>
        void NextGradientRange(out bool bgGradient)
        {
            //Reset bool value
            bgGradient = false;

            if (colorArrayIndex >= currentColorData.colorArray.Length - 1)
            {
                //Reset colorArray index
                colorArrayIndex = 0;


                //Switch to new list
                //Choose random index
                colorListIndex = Random.Range(0, colorDataList.Count);//maxExclusive
                                                                      //Decide whether use reverse color sequencing
                int rdResult = Random.Range(0, 2); //maxExclusive
                if (rdResult == 0)
                {
                    reverseGradient = false;
                }
                else
                {
                    reverseGradient = true;
                }
                //Get new color data list
                currentColorData = colorDataList[colorListIndex];


                //Give mission
                bgGradient = true;
            }
            else
            {
                //Increase index
                colorArrayIndex++;
            }

            startColor = endColor;//Swap!
            endColor = GetColor(colorArrayIndex);//Set end color.

            Debug.Log("ColorDataList index: " + colorListIndex + " it's colorArray index: " + colorArrayIndex + " isReverse: " + reverseGradient);

        }

        /// <summary>
        /// With gradientSegments 4, successive calls give t of 0.25, 0.5, 0.75 and 1, and the
        /// fourth call snaps to endColor and moves on to the next pair. bgGradient is true only on
        /// a call that switched to a new ColorData. With gradientSegments 0, t is infinite, so
        /// every call jumps straight to the end colour.
        /// </summary>
        public void ColorGradient(out bool bgGradient)
        {
            bgGradient = false; //Reset value.

            currentSegment++; //Add segment(Which means another iteration.).
                              //Get Color from start color to end color.
            float t = currentSegment * 1.0f / currentColorData.gradientSegments;
            StackColor = Color.Lerp(startColor, endColor, t);

            //Time(t) >= 1.0, switch to (next)new target color.
            if (t >= 1f)
            {
                StackColor = endColor; //Compensate, force it to target.
                currentSegment = 0; //Reset time progression.

                NextGradientRange(out bgGradient);
            }
        }
    }
}
