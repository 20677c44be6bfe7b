/*
 * Plays a flipbook on the sibling Image by swapping in mSprites one at a time. While playing,
 * Update adds frame time and, once the timer exceeds 1 / mFrameRate, steps the index forward or
 * back. Looping wraps the index, while a single pass stops at either end and reports through
 * cbOnSinglePlayFinished. Play starts from the current index, and ResetAndStop rewinds to the
 * first sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SydaTia.Game
{
    [RequireComponent(typeof(Image))]
    public class ImageFrameAnim : MonoBehaviour
    {
        // Public
        public Sprite[] mSprites;

        public float mFrameRate = 30f;

        public bool mLoop;

        public bool mReverse;

        public bool mAutoPlay = true;

        // Private
        private bool _mStartPlay;

        private int _mFrameIndex;

        private float _mTimer;

        private Image _mImg;

        /// <summary>
        /// Receives false when a forward single pass ends and true when a reversed one ends.
        /// </summary>
        public Action<bool> cbOnSinglePlayFinished;

        // Called in order: Awake, OnEnable, Start
        void Awake()
        {
            _mImg = GetComponent<Image>();
        }

        // Use this for initialization
        void Start()
        {
            if (mAutoPlay)
            {
                _mStartPlay = true;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // On Start Play
            if (_mStartPlay)
            {
                // The timer goes back to 0 after each step, so any time beyond the frame period is
                // not carried over.
                if (_mTimer > (1f / mFrameRate))
                {
                    _mFrameIndex += mReverse ? -1 : 1;
                    if (mLoop)
                    {
                        // Loop
                        if (_mFrameIndex < 0)
                            _mFrameIndex += mSprites.Length;
                        _mFrameIndex %= mSprites.Length;
                    }
                    else
                    {
                        // Once
                        if (!mReverse && _mFrameIndex >= mSprites.Length)
                        {
                            _mTimer = 0;
                            _mStartPlay = false;
                            if (cbOnSinglePlayFinished != null)
                            {
                                cbOnSinglePlayFinished(false);
                            }
                            return;
                        }
                        else if (mReverse && _mFrameIndex < 0)
                        {
                            _mTimer = 0;
                            _mStartPlay = false;
                            if (cbOnSinglePlayFinished != null)
                            {
                                cbOnSinglePlayFinished(true);
                            }
                            return;
                        }
                    }

                    _mImg.sprite = mSprites[_mFrameIndex];

                    _mTimer = 0;
                }
                else
                {
                    _mTimer += Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// The index and timer keep their values. Reversing without loop from index 0 ends on the
        /// first step with a callback of true.
        /// </summary>
        public void Play(bool rev = false)
        {
           
            _mStartPlay = true;
            mReverse = rev;

        }

        /// <summary>
        /// Shows sprite 0 at once, which needs at least one sprite; the timer keeps its value.
        /// </summary>
        public void ResetAndStop()
        {
            _mFrameIndex = 0;
            _mImg.sprite = mSprites[0];
            _mStartPlay = false;
        }
    }
}
