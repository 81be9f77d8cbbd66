/*
 * Queues modal tip requests by priority and shows at most one at a time. The single instance
 * registers itself with M6Main when created, and each Update calls show. show removes the first
 * pending request whose priority isn't blocked and calls its Show with onTipClosed. That callback
 * clears the current tip and runs showNext as a coroutine, so the next tip opens at once with
 * input locked for one frame. Requests with blocked priorities stay queued until Unblock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Framework;
using Priority = Galletor.Hunter.Controller.ModalTip.ModalTipPriority;

namespace Galletor.Hunter.Controller.ModalTip
{
    public class ModalTipController : IUpdatable
    {
        /// <summary>
        /// Runs when the static field is initialised, so M6Main.Instance must already exist the
        /// first time this class is used.
        /// </summary>
        private ModalTipController()
        {
            M6Main.Instance.RegisterUpdatable( this );
        }


        public static ModalTipController Instance
        {
            get
            {
                return mInstance;
            }
        }


        public void Update()
        {
            show();
        }


        public void Add( IModalTipRequest request )
        {
            if ( request == null )
            {
                throw new ArgumentNullException( "request" );
            }
            
            //Check the queue to make sure the request is not already added
            if ( mPendingRequests.Contains( request ) )
            {
                // Duplicates are ignored rather than queued twice, so one request can be shown
                // only once per Add.
                UnityEngine.Debug.LogWarning( "The modal tip is already in the queue!" );

                return;
            }

            //Insert a new request at the right place and keep the ordering
            int index = mPendingRequests.FindIndex( 
                    ( IModalTipRequest tipInQueue ) => ( ( int )tipInQueue.Priority < ( int )request.Priority ) );
            if ( index < 0 )
            {
                mPendingRequests.Add( request );
            }
            else
            {
                mPendingRequests.Insert( index, request );
            }
        }


        public void Block( params Priority[] priorities )
        {
            foreach ( Priority priority in priorities )
            {
                //Ignore the blocked priority
                if ( mBlockedPriorities.Contains( priority ) )
                {
                    continue;
                }
              
                mBlockedPriorities.Add( priority );
            }
        }


        public void Clear()
        {
            // Drops only the reference to the shown tip; Show is not undone, and blocked
            // priorities stay as they are.
            mCurrentTip = null;
            mPendingRequests.Clear();
        }


        public bool IsBlocking( Priority priority )
        {
            return mBlockedPriorities.Contains( priority );
        }


        public void Unblock( params Priority[] priorities )
        {
           foreach ( Priority priority in priorities )
           {
               mBlockedPriorities.Remove( priority );
           }
        }


        private void onTipClosed()
        {
            mCurrentTip = null;
            M6Main.Instance.StartCoroutine( showNext() );
        }


        private void show()
        {
            //No pending requests
            if ( mPendingRequests.Count == 0)
            {
                return;
            }

             //Make sure that no tip is shown
            if ( mCurrentTip != null )
            {
                return;
            }
            
            //Skip blocked requests in the pending list
            var queue = mPendingRequests.Where( 
                    ( IModalTipRequest request ) => !mBlockedPriorities.Contains( request.Priority ) );

            //Get the tip by priority
            IModalTipRequest tip = queue.FirstOrDefault();

            //no available tip in queue
            if ( tip == null )
            {
                return;
            }
            //Remove the tip from the pending queue
            mPendingRequests.Remove( tip );

            // Set before Show is called, so later show calls return early until onTipClosed clears
            // it.
            mCurrentTip = tip;
            mCurrentTip.Show( onTipClosed );
        }

        private IEnumerator showNext()
        {
            // Input stays locked from before the next tip is shown until one frame later, even
            // when no tip is left to show.
            M6Main.Instance.LockInput();
            show();
            yield return null;
            M6Main.Instance.UnlockInput();
        }


        private IModalTipRequest mCurrentTip;
        private readonly List<Priority> mBlockedPriorities = new List<Priority>();
        private readonly List<IModalTipRequest> mPendingRequests = new List<IModalTipRequest>();

        private static readonly ModalTipController mInstance = new ModalTipController();
    }
}
