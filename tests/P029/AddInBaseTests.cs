/*
 * Checks where the host's button events end up for a viewer built on AddInBase, using a fake host
 * and a minimal viewer. Host.Press raises ButtonStateChangeOccured with args that carry only a
 * button id. Viewer counts OptionsOkPressed calls and exposes the protected AddButton. The test
 * adds a button before InitializeDataViewer. It then presses the button's id, the options OK id
 * and an unknown id, and presses once more after Dispose.
 */
using System;
using MSDataViewer.AddInViews;
using MSDataViewer.AddInViews.Standard;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P029
{
    /// <summary>
    /// Job 6: a viewer built on AddInBase gets the host's button events through its buttons.
    /// </summary>
    public class AddInBaseTests
    {
        /// <summary>
        /// The test expects a press with this id to call OptionsOkPressed and not to be passed on
        /// to ButtonStateChanged subscribers.
        /// </summary>
        static readonly Guid OptionsOk = new Guid("{5D708FE1-9C3D-43c5-A623-963D644A02DD}");

        /// <summary>
        /// Every value except ButtonId is fixed, so two presses differ only by the id.
        /// </summary>
        class Args : ButtonStateChangedEventArgs
        {
            readonly Guid id;
            public Args(Guid id) { this.id = id; }
            public override Guid ButtonId => id;
            public override bool NewState => true;
            public override Guid ControlId => Guid.Empty;
            public override Guid DocumentId => Guid.Empty;
        }

        class Host : IMSDataViewersHost
        {
            public event EventHandler<ButtonStateChangedEventArgs> ButtonStateChangeOccured;
            public event EventHandler<CommonEventsEventArgs> DocumentActivated, ControlGotFocus, ControlLostFocus, Print, PrintPreview;
            public void ShowMDIChild(IMSDataViewer source, string name, object control, Guid controlId, bool visible, Guid documentId) { }
            public void UpdateMDIChildTitle(Guid controlId, string title) { }
            public IntPtr GetHandle() => IntPtr.Zero;
            /// <summary>
            /// The null-conditional raise means a press with no subscriber reaches no one and does
            /// not throw.
            /// </summary>
            public void Press(Guid id) => ButtonStateChangeOccured?.Invoke(this, new Args(id));
        }

        /// <summary>
        /// The abstract members are stubbed; OkPressed counts options OK presses.
        /// </summary>
        class Viewer : AddInBase<ButtonRequestObject>
        {
            public int OkPressed;
            public override string UpdateCheckUrl => string.Empty;
            public override void OptionsOkPressed() => OkPressed++;
            protected override void Dispose(bool disposing) { }
            public override void InitializeDataViewer2(IMSDataViewersHost host) { }
            public override void DocumentAdded(IMSDocument theDocument) { }
            public override void DocumentRemoved(Guid documentId) { }
            public void Add(ButtonRequestObject button) => AddButton(button);
        }

        [Fact]
        public void HostButtonEventsGoToTheMatchingButtonOptionsOkOrSubscribers()
        {
            var host = new Host();
            var viewer = new Viewer();
            var id = Guid.NewGuid();
            // The Click handler also checks that the event carries this button's id.
            var button = new ButtonRequestObject(null, id, "&Data", "&Home|&Views", true);
            int clicks = 0, passedOn = 0;
            button.Click += (s, e) => { Assert.Equal(id, e.ButtonId); clicks++; };
            viewer.ButtonStateChanged += (s, e) => passedOn++;
            // The button is registered before the host is attached, so the test covers buttons
            // added ahead of InitializeDataViewer.
            viewer.Add(button);
            viewer.InitializeDataViewer(host);

            // A matching id fires the button's Click and does not raise ButtonStateChanged.
            host.Press(id);
            Assert.Equal(1, clicks);
            Assert.Equal(0, passedOn);

            host.Press(OptionsOk);
            Assert.Equal(1, viewer.OkPressed);
            Assert.Equal(0, passedOn);

            // An id that no button owns goes to ButtonStateChanged subscribers, and Buttons still
            // holds only the one added button.
            host.Press(Guid.NewGuid());
            Assert.Equal(1, passedOn);
            Assert.Same(button, Assert.Single(viewer.Buttons));

            // After Dispose, the same press must not reach the button, so clicks stays at 1.
            viewer.Dispose();
            host.Press(id);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void InitialiseWithoutHostThrows()
        {
            // A null host must be rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new Viewer().InitializeDataViewer(null));
        }
    }
}
