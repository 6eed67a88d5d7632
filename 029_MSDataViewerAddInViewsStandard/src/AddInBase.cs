using System;
using System.Collections.Generic;
using System.Threading.Standard;
using System.Reflection;
using System.Linq;

namespace MSDataViewer.AddInViews.Standard
{
  // AddInBase
  /////////////////////////////////////////////////////
  /// <summary>
  /// Base class for DataViewerAddIns.  Passes calls to methods in derived class after dealing with events and list mgmt.  Specific add-ins
  /// should derive from this class and implement the Initialize/Abstract methods of this class
  /// </summary>
  /// <typeparam name="T">Must be of type ButtonRequestObject which is the base class for all buttons and menu buttons</typeparam>
  public abstract class AddInBase<T> : IAutoUpdate, TORLANOR.ThermaDataStudio.AddInViews.Standard.IAutoUpdate, IMSDataViewer where T : ButtonRequestObject, IDisposable
  {
    private readonly List<IButtonRequestObject> _listOfButtons = new List<IButtonRequestObject>();
    /// <summary>
    /// IOptionsPAge Object List to be used by derived classes in SetupOptions Pages
    /// </summary>
    public List<IOptionsPage> ListOfOptionsPages = new List<IOptionsPage>();

    private IMSDataViewersHost _theHost;

    #region Properties

    /// <summary>
    /// The Version of the AddIn
    /// </summary>
    /// <returns> The version.</returns>
    public Version CurrentVersion
    {
      get { return Version; }
    }
    /// <summary>
    /// Url to check for update to this AddIn
    /// </summary>
    public abstract string UpdateCheckUrl { get; }
    #endregion Properties

    #region IMSDataViewer Members

    /// <summary>
    /// Call back for when OptionspPages are updated
    /// </summary>
    public abstract void OptionsOkPressed();

    /// <summary>
    /// Disposes of objects that are managed
    /// </summary>
    /// <param name="disposing">If True Cleanup Managed Objects</param>
    protected abstract void Dispose(bool disposing);

    /// <summary>
    /// Called by this class after the class it's own private initialization and after the event handlers 
    /// for the host have been setup and after the host reference has been stored.
    /// </summary>
    /// <param name="host">The host, Same as stored in protected var mainHost</param>
    /// <remarks>
    /// ButtonStateChangState event Handler will be attached when called after this init returns.  This is called from
    /// the InitializeDataView method.
    /// </remarks>
    public abstract void InitializeDataViewer2( IMSDataViewersHost host );
    /// <summary>
    /// Handle new Documents
    /// </summary>
    /// <param name="theDocument">the Document</param>
    public abstract void DocumentAdded( IMSDocument theDocument );
    /// <summary>
    /// Handle Closed Documents
    /// </summary>
    /// <param name="documentId">Document Id</param>
    public abstract void DocumentRemoved( Guid documentId );

    /// <summary>
    /// Adds a button to this AddIn.
    /// </summary>
    /// <param name="buttonObject">The button.</param>
    protected internal void AddButton(T buttonObject)
    {
        // No check is made for duplicates. A button added twice gets its OnClick called twice for
        // each matching event.
        _listOfButtons.Add(buttonObject);
    }

    /// <summary>
    /// A the List of Buttons objects for this AddIn
    /// </summary>
    public IList<IButtonRequestObject> Buttons { get
    {
      // Returns the live list, so changes made through this property affect event dispatch
      // directly.
      return  _listOfButtons;
    } }

    /// <summary>
    /// Returns the assembly name
    /// </summary>
    public string Name { get { return GetType().Assembly.GetName().Name; } }
    /// <summary>
    /// Returns the list of the OptionsPages for this add in
    /// </summary>
    public IList<IOptionsPage> OptionsPages { get { return ListOfOptionsPages; } }
    /// <summary>
    /// Returns the version of this assembly
    /// </summary>
    public Version Version
    {
      get
      {
        // This reads the version from the assembly that holds the derived add-in. If no
        // version is found, the version is 0.0.0.0.
        Version assemblyVersion = GetType().Assembly.GetName().Version;
        if ( assemblyVersion != null )
          return assemblyVersion;
        return new Version(0, 0, 0, 0);
      }
    }

    /// <summary>
    /// Dispose this plugin
    /// </summary>
    public void Dispose()
    {
      // Unhooks from the host before the derived cleanup runs. If InitializeDataViewer was never
      // called, _theHost is null and this throws.
      InternalDispose(true);
      // Call to Dispose managed objects
      Dispose(true);
      // tell the garbage collector not to bother calling the destructor
      GC.SuppressFinalize(this);
    }

    private void InternalDispose(bool disposing)
    {
      if (disposing)
      {
        _theHost.ButtonStateChangeOccured -= HostButtonStateChangeOccured;
      }
    }

    /// <summary>
    /// Hook up to the host
    /// </summary>
    /// <param name="host">Host object</param>
    public void InitializeDataViewer(IMSDataViewersHost host)
    {
      if (host == null)
      {
        throw new ArgumentNullException("host");
      }
      // The handler is attached before the host is stored and before InitializeDataViewer2 runs,
      // so events can arrive while derived initialization is still in progress.
      host.ButtonStateChangeOccured += HostButtonStateChangeOccured;
      _theHost = host;
      InitializeDataViewer2(host);
    }

    void HostButtonStateChangeOccured(object sender, ButtonStateChangedEventArgs e)
    {
      var processed = false;
      // This fixed id marks the OK press on the options page. It is handled here and also still
      // checked against the add-in's own buttons.
      if (e.ButtonId == Guid.Parse("{5D708FE1-9C3D-43c5-A623-963D644A02DD}")) //they pressed ok on the options page.
      {
        processed = true;
        OptionsOkPressed();
      }
      // Every button with a matching Guid is clicked, not just the first one found.
      foreach (var ourButton in _listOfButtons)
      {
        if (ourButton.Guid == e.ButtonId && ourButton is ButtonRequestObject obj)
        {
          processed = true;
          obj.OnClick(sender, e);
        }
      }

      // Only events that no handler here consumed are passed on to subscribers of
      // ButtonStateChanged.
      if (!processed)
      {
        ButtonStateChanged?.Invoke(sender, e);
      }
    }

    /// <summary>
    /// Notifies Consumers of the class that a Button or Menu Item has been moved for this add in
    /// </summary>
    public event EventHandler<ButtonStateChangedEventArgs> ButtonStateChanged;
    #endregion IMSDataViewer Members

  }
}
