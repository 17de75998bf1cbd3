/*
 * Mirrors the shared ProxiesData proxy list and the parser's source list into observable
 * collections that a WPF view binds to. It also keeps a second, filtered collection that drops
 * proxies failing the anonymity, blacklist or port rules. Events from the checker, the parser and
 * ProxiesData are each queued through InvokeDispatcher, so collections and properties change in
 * the dispatcher's work loop rather than inside the raising code. Commands clear Is_enabled around
 * each action and re-raise button state afterwards through EnableDlgElements. Check settings are
 * loaded from application settings in the constructor and written back when the process exits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using ProxyChecker.Models.checker;
using ProxyChecker.Models.filters;
using ProxyChecker.Models.parser;
using ProxyChecker.Models.proxiesData;
using ProxyChecker.Models.proxy;
using ProxyChecker.Properties;
using ProxyChecker.View;
using Prism.Commands;

namespace ProxyChecker.ViewModels
{

  public sealed class ProxyCheckerViewModel : INotifyPropertyChanged
  {

    //--------------------------------------------- public interface -------------------------------------------------------
    public ReadOnlyObservableCollection<IXWebProxy> ExtData { get; }
    public ReadOnlyObservableCollection<IXWebProxy> Filtered_proxy { get; }
    public ReadOnlyObservableCollection<IProxiesSource> ExtDataSource { get; }
    public string[] TypeProxySource => ProxiesData.TypeProxies;



    /// <summary>
    /// These counts read ProxiesData directly and raise nothing on their own, so bound labels
    /// refresh only when update() is called after a change.
    /// </summary>
    public int lblGoodProxiesText => ProxiesData.GoodProxies.Count;
    public int lblBadProxiesText => ProxiesData.BadProxies.Count;
    public int lblProxiesCount => ProxiesData.Proxies.Count;
    /// <summary>
    /// The progress maximum is the mirrored list's size, while the current value comes from
    /// ProxiesData.iCheckedProxy on each CheckedUpdate, so 10 checked out of 40 proxies fills a
    /// quarter of the bar.
    /// </summary>
    public int progBarCheckingMaxValue => _extData.Count;
    /// <summary>
    /// Button states are derived from ProxiesData.status and the proxy list, and a status change
    /// reaches the view only when EnableDlgElements raises these names. Delete-all and start both
    /// need a stopped checker and at least one proxy.
    /// </summary>
    public bool btnLoadProxyFileEnabled => ProxiesData.status == ProxiesData.Status.Stoped;
    public bool btnStopCheckEnabled => ProxiesData.status == ProxiesData.Status.Run;
    public bool btnDelAllEnabled => ProxiesData.Proxies.Any() && ProxiesData.status == ProxiesData.Status.Stoped;
    public bool btnStartCheckEnabled => ProxiesData.status == ProxiesData.Status.Stoped && ProxiesData.Proxies.Any();
    //-------------------------------------------- constructors ------------------------------------------------------------
    public ProxyCheckerViewModel(Plgn_ProxyChecker_Object plugin)
    {
      _plugin = plugin;
      

     // Checker and parser subscriptions are skipped when their static instances are null, so the
     // view model can still be built without them.
     if (Plgn_ProxyChecker_Object._CheckAlg != null)
     {
       // Each handler queues its work through InvokeDispatcher instead of running it inline inside
       // the raiser.
       Plgn_ProxyChecker_Object._CheckAlg.Report += (string x) => InvokeDispatcher(new Action(() => ShowStatusText(x)));
       Plgn_ProxyChecker_Object._CheckAlg.CheckedUpdate += () => InvokeDispatcher(new Action(() =>
      {
        // Progress comes from the shared checked counter, and update() refreshes the good, bad and
        // total labels along with it.
        ProgBarCheckingValue = ProxiesData.iCheckedProxy;
        update();
      }));
      Plgn_ProxyChecker_Object._CheckAlg.CheckingFinished += () => InvokeDispatcher(new Action(checking_finished_handler));
      Plgn_ProxyChecker_Object._CheckAlg.BlacklistDownloaded += () => InvokeDispatcher(new Action(blacklist_downloaded_handler));
    }
    if (Plgn_ProxyChecker_Object._parserData != null)
    {
      Plgn_ProxyChecker_Object._parserData.add_source += x => InvokeDispatcher(new Action(() => _extDataSource.Add(x)));
      // Wrapped as Func<bool> because ObservableCollection.Remove returns a bool, and that result
      // is discarded.
      Plgn_ProxyChecker_Object._parserData.remove_source += x => InvokeDispatcher(new Func<bool>(() => _extDataSource.Remove(x)));
      Plgn_ProxyChecker_Object._parserData.clear_source += () => InvokeDispatcher(new Action(() => _extDataSource.Clear()));
      // Sources the parser already holds are copied in once; later changes arrive only through the
      // three events above.
      foreach (IProxiesSource source in Plgn_ProxyChecker_Object._parserData._sourceList) _extDataSource.Add(source);
    }
    
    // Proxies present before construction are mirrored now and tested against the field defaults,
    // because LoadSettings and any filter change have not run yet. With IsChecked_Blacklist
    // defaulting to true, this first pass already applies the blacklist test.
    foreach (var proxy in ProxiesData.Proxies)
    {
      add_proxy_handler(proxy);
    }
    ProxiesData.AddProxyEvent += x => InvokeDispatcher(new Action(() => add_proxy_handler(x)));
    ProxiesData.RemoveProxyEvent += x => InvokeDispatcher(new Action(() => remove_proxy_handler(x)));
    ProxiesData.ClearProxyEvent += () => InvokeDispatcher(new Action(clear_proxy_handler));
    LoadSettings();
    // The wrappers are created last, around the same collection instances filled above, so nothing
    // added earlier is lost.
    ExtData = new ReadOnlyObservableCollection<IXWebProxy>(_extData);
    Filtered_proxy = new ReadOnlyObservableCollection<IXWebProxy>(_filteredProxy);
    ExtDataSource = new ReadOnlyObservableCollection<IProxiesSource>(_extDataSource);
    // Settings are saved when the process exits rather than when the view closes.
    AppDomain.CurrentDomain.ProcessExit += ApplicationExitHandler;
    }
    //-------------------------------------------- handlers -------------------------------------------------------------
    private void ApplicationExitHandler(object sender, EventArgs e)
    {
      SaveSettings();
    }

    /// <summary>
    /// BeginInvoke on Dispatcher.CurrentDispatcher queues the delegate on the dispatcher of the
    /// thread that calls it and returns at once, without waiting for the delegate to run.
    /// </summary>
    static void InvokeDispatcher(Delegate action)
    {
      Dispatcher.CurrentDispatcher.BeginInvoke(action);
    }

    /// <summary>
    /// Both collections are emptied together, so _filteredProxy never keeps an item that _extData
    /// has lost.
    /// </summary>
    void clear_proxy_handler()
    {
      _extData.Clear();
      _filteredProxy.Clear();
      update();
    }
    void remove_proxy_handler(IXWebProxy xWebProxy)
    {
      _extData.Remove(xWebProxy);
      _filteredProxy.Remove(xWebProxy);
      update();
    }
    /// <summary>
    /// Every proxy enters _extData, but it enters _filteredProxy only if it passes
    /// is_proxy_valid_by_filters, which keeps the filtered list a subset.
    /// </summary>
    void add_proxy_handler(IXWebProxy proxy)
    {
      _extData.Add(proxy);
      if (is_proxy_valid_by_filters(proxy)) _filteredProxy.Add(proxy);
      update();
    }
    //---------------------------------------- Filtered_proxy handler ---------------------------------------------------
    void OnIsChecked_BlacklistChanged() => update_filtered_proxy();
    void OnIsChecked_Only_AnonymChanged() => update_filtered_proxy();
    void OnSelectedFilterPortModeChanged() => update_filtered_proxy();
    void OnFilter_portsChanged() => update_filtered_proxy();

    /// <summary>
    /// Rebuilds the filtered list from scratch rather than adjusting it, because a change to any
    /// one filter can both admit and reject proxies.
    /// </summary>
    void update_filtered_proxy()
    {
      // The port filter is refreshed from the current Filter_ports text first, so the loop below
      // tests against the new port list.
      _portFilter.update(Filter_ports);
      _filteredProxy.Clear();
      foreach (IXWebProxy proxy in _extData.Where(is_proxy_valid_by_filters)) _filteredProxy.Add(proxy);
    }

    bool is_proxy_valid_by_filters(IXWebProxy webProxy)
    {
      // && binds tighter than ||, so a proxy is rejected when only-anonymous is on and it is not
      // anonymous, or when the blacklist is on and its IP is listed. The blacklist lookup runs
      // only if the anonymity test has not already rejected it, and finds nothing without a checker.
      if (IsChecked_Only_Anonym && !webProxy.isAnonym || IsChecked_Blacklist &&
        Plgn_ProxyChecker_Object._CheckAlg?.in_blacklist(webProxy.IP) == true) return false;
      // Any mode other than the localized allow text, including the empty default, maps to
      // "prohibit". The proxy's IP string is then passed unchanged to the port filter.
      string mode = selectedFilterPortMode == Resources.allow ? "allow" : "prohibit";
      return _portFilter.is_valid(webProxy.IP, mode);
    }

    //---------------------------------------- Command ------------------------------------------------------------------
        private async void StartCheck()
        {
            // Is_enabled stays cleared for the whole command and is restored both on the error
            // path and after the awaited check.
            Is_enabled = false;
            string sError = "";
            // CheckSettings fails only when there are no proxies, and its error is shown both in
            // the status label and in a message box.
            if (!CheckSettings(ref sError))
            {
              MessageBox.Show(sError,Resources.strError, MessageBoxButton.OK, MessageBoxImage.Error);
                Is_enabled = true;
                return;
            }
            
        // Control returns to the dispatcher while the task is pending; button states and
        // Is_enabled are restored only once the task completes.
        await Plgn_ProxyChecker_Object._CheckAlg.StartCheck();
        EnableDlgElements();
            Is_enabled = true;
        }

        private void StopCheck()
        {
            Is_enabled = false;
            // EnableDlgElements re-reads ProxiesData.status right after StopCheck returns, so the
            // buttons reflect whatever state the checker was left in.
            Plgn_ProxyChecker_Object._CheckAlg.StopCheck();
      EnableDlgElements();
            Is_enabled = true;
        }

        private void LoadProxyFile()
        {
      
            try
            {
              
                // Is_enabled is cleared inside try so that the finally restores it on every exit,
                // including a cancelled dialog and an exception from the loader.
                Is_enabled = false;
                var ofd = new OpenFileDialog
                {
                  Title = Resources.strFileDialogTitle,
                  Filter = Resources.strFileDialogFilter
                };
                // ShowDialog returns bool?, so anything but true, such as cancel or close, ends
                // the command with nothing loaded.
                if (ofd.ShowDialog() != true) 
                  return;

                    int iProxyLoad = Plgn_ProxyChecker_Object._parserProxy.LoadProxiesFromFile(ofd.FileName);
                    // The loader's count decides the status text: zero or any negative result
                    // reports that nothing was loaded and skips the label refresh.
                    if (iProxyLoad > 0)
                    {
                  ShowStatusText(Resources.strProxyLoaded);
                      update();
                    }
                    else ShowStatusText(Resources.strProxynotLoading);
                    EnableDlgElements();
            }
                finally
                {
                    Is_enabled = true;
                }
        }

        private void Delete_all_proxy()
        {
            Is_enabled = false;
            // update() refreshes the count labels right away from ProxiesData, and
            // EnableDlgElements then disables delete-all and start because the list is empty.
            ProxiesData.dataClear();
            update();
            EnableDlgElements();
            Is_enabled = true;
        }
         //------------------------------------------device func-------------------------------------------------------------------------
        bool CheckSettings(ref string sError)
        {
            // sError keeps whatever text the caller passed and is replaced only when there are no
            // proxies; any non-empty message also goes to the status label. Example: an empty list
            // returns false and shows Resources.strStatusName + " : " + Resources.strNoProxies.
            bool done = true;

        if (!ProxiesData.Proxies.Any())
        {
          done = false;
                sError = Resources.strNoProxies;
            }
      if (sError != "") ShowStatusText(sError);


            return done;
        }
        
        /// <summary>
        /// Order matters: ProxiesData's check settings are copied into Settings.Default first, so
        /// the two checkbox values written after them are the ones Save writes out.
        /// </summary>
        void SaveSettings()
        {
            ProxiesData.SetCheckSettingsToProperties();
            Settings.Default.CheckPostConnect = ChbCheckPost;
            Settings.Default.CheckAnonymConnect = ChbCheckAnonym;
            Settings.Default.Save();
        }

        /// <summary>
        /// Reset restores the default values, Reload rereads them, and LoadSettings then pushes
        /// them into the bound properties and ProxiesData so the view shows the defaults.
        /// </summary>
        void ResetSettings()
        {
            Settings.Default.Reset();
            Settings.Default.Reload();
            LoadSettings();
        }

        /// <summary>
        /// Called from the constructor before the public collections exist; at that point
        /// PropertyChanged has no subscribers, so the checkbox setters notify no one.
        /// </summary>
        void LoadSettings()
        {
            ChbCheckPost = Settings.Default.CheckPostConnect;
            ChbCheckAnonym = Settings.Default.CheckAnonymConnect;
            ProxiesData.SetCheckSettingsFromProperties();

        }
        void ShowStatusText(string sText)
        {
            // Every status message gets the localized status prefix, giving "<prefix> : <text>".
            StLblStatus = Resources.strStatusName + " : " + sText;
        }
        /// <summary>
        /// Raises only the four button-state names; count labels are refreshed separately by
        /// update().
        /// </summary>
        void EnableDlgElements()
        {
            RaisePropertyChanged(nameof(btnLoadProxyFileEnabled));
            RaisePropertyChanged(nameof(btnStopCheckEnabled));
            RaisePropertyChanged(nameof(btnDelAllEnabled));
            RaisePropertyChanged(nameof(btnStartCheckEnabled));
        }
        /// <summary>
        /// Called after every add, remove and clear, so the labels and the progress maximum stay in
        /// step with the collections.
        /// </summary>
        void update()
        {
            RaisePropertyChanged(nameof(lblGoodProxiesText));
            RaisePropertyChanged(nameof(lblBadProxiesText));
            RaisePropertyChanged(nameof(lblProxiesCount));
            RaisePropertyChanged(nameof(progBarCheckingMaxValue));
        }
        /// <summary>
        /// Builds new event args for names that have no cached instance; the cached static args
        /// further down serve the bound properties.
        /// </summary>
        void RaisePropertyChanged(string name) => RaisePropertyChanged(new PropertyChangedEventArgs(name));

        /// <summary>
        /// Resets progress, then rebuilds both mirrored collections from ProxiesData so that
        /// filtering is re-evaluated against the state the check left behind.
        /// </summary>
        void checking_finished_handler()
        {
          ShowStatusText(Resources.strCheckingFinished);
          ProgBarCheckingValue = 0;
          EnableDlgElements();
          clear_proxy_handler();
          foreach (var proxy in ProxiesData.Proxies) add_proxy_handler(proxy);
        }
        
        /// <summary>
        /// A newly downloaded blacklist can change which proxies pass, so the filtered list is
        /// rebuilt.
        /// </summary>
        void blacklist_downloaded_handler() => update_filtered_proxy();
        
        void Add_source()
        {
          // ShowDialog blocks until the dialog closes.
          var dlg = new UCAddSource(Plgn_ProxyChecker_Object._parserData);
          dlg.ShowDialog();
        }
        void Delete_source_selected()
        {
          Is_enabled = false;
          // ?. skips the call when the parser is null; with no selection, null is passed as the
          // source.
          Plgn_ProxyChecker_Object._parserData?.DeleteSource(SelectedProxy?.Source);
          Is_enabled = true;
        }
        void Delete_all_sources()
        {
          Is_enabled = false;
          Plgn_ProxyChecker_Object._parserData?.ClearSources();
          Is_enabled = true;
        }
        
        
    
    #region Property
    /// <summary>
    /// Backing fields hold the defaults the view starts with: controls enabled, blacklist filtering
    /// on, and an empty port list and port mode, which is_proxy_valid_by_filters treats as
    /// prohibit.
    /// </summary>
    private bool is_enabled = true;
    private int progBarCheckingValue;
  private string tbCheckUrl = "google.com";
  private bool chbCheckPost;
  private bool chbCheckAnonym;
  private IProxiesSource selectedProxy;
  private string stLblStatus = "";
  private string filter_ports = "";
  private string selectedFilterPortMode = "";
  private bool isChecked_Only_Anonym;
  private bool isChecked_Blacklist = true;

    /// <summary>
    /// Each setter returns early on an equal value, so no PropertyChanged is raised and no
    /// refiltering happens when a binding writes back the same value.
    /// </summary>
    public bool Is_enabled
    {
      get => is_enabled;
      set
      {
        if (EqualityComparer<bool>.Default.Equals(is_enabled, value)) return;
        is_enabled = value;
        RaisePropertyChanged(Is_enabledChangedEventArgs);
      }
    }

    public int ProgBarCheckingValue
    {
      get => progBarCheckingValue;
      set
      {
        if (EqualityComparer<int>.Default.Equals(progBarCheckingValue, value)) return;
        progBarCheckingValue = value;
        RaisePropertyChanged(ProgBarCheckingValueChangedEventArgs);
      }
    }

    public string TbCheckUrl
    {
      get => tbCheckUrl;
      set
      {
        if (EqualityComparer<string>.Default.Equals(tbCheckUrl, value)) return;
        tbCheckUrl = value;
        RaisePropertyChanged(TbCheckUrlChangedEventArgs);
      }
    }

    public bool ChbCheckPost
    {
      get => chbCheckPost;
      set
      {
        if (EqualityComparer<bool>.Default.Equals(chbCheckPost, value)) return;
        chbCheckPost = value;
        RaisePropertyChanged(ChbCheckPostChangedEventArgs);
      }
    }

    public bool ChbCheckAnonym
    {
      get => chbCheckAnonym;
      set
      {
        if (EqualityComparer<bool>.Default.Equals(chbCheckAnonym, value)) return;
        chbCheckAnonym = value;
        RaisePropertyChanged(ChbCheckAnonymChangedEventArgs);
      }
    }

    public IProxiesSource SelectedProxy
    {
      get => selectedProxy;
      set
      {
        if (EqualityComparer<IProxiesSource>.Default.Equals(selectedProxy, value)) return;
        selectedProxy = value;
        RaisePropertyChanged(SelectedProxyChangedEventArgs);
      }
    }

    public string StLblStatus
    {
      get => stLblStatus;
      set
      {
        if (EqualityComparer<string>.Default.Equals(stLblStatus, value)) return;
        stLblStatus = value;
        RaisePropertyChanged(StLblStatusChangedEventArgs);
      }
    }

    public string Filter_ports
    {
      get => filter_ports;
      set
      {
        if (EqualityComparer<string>.Default.Equals(filter_ports, value)) return;
        filter_ports = value;
        RaisePropertyChanged(Filter_portsChangedEventArgs);
        // The view is notified first, then the filtered list is rebuilt with the new port text;
        // the other three filter setters below follow the same order.
        OnFilter_portsChanged();
      }
    }

    public string SelectedFilterPortMode
    {
      get => selectedFilterPortMode;
      set
      {
        if (EqualityComparer<string>.Default.Equals(selectedFilterPortMode, value)) return;
        selectedFilterPortMode = value;
        RaisePropertyChanged(SelectedFilterPortModeChangedEventArgs);
        OnSelectedFilterPortModeChanged();
      }
    }

    public bool IsChecked_Only_Anonym
    {
      get => isChecked_Only_Anonym;
      set
      {
        if (EqualityComparer<bool>.Default.Equals(isChecked_Only_Anonym, value)) return;
        isChecked_Only_Anonym = value;
        RaisePropertyChanged(IsChecked_Only_AnonymChangedEventArgs);
        OnIsChecked_Only_AnonymChanged();
      }
    }

    public bool IsChecked_Blacklist
    {
      get => isChecked_Blacklist;
      set
      {
        if (EqualityComparer<bool>.Default.Equals(isChecked_Blacklist, value)) return;
        isChecked_Blacklist = value;
        RaisePropertyChanged(IsChecked_BlacklistChangedEventArgs);
        OnIsChecked_BlacklistChanged();
      }
    }
    #endregion

    #region PropertyChanged
    public event PropertyChangedEventHandler? PropertyChanged;
    private void RaisePropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);

    
    /// <summary>
    /// Cached static args are shared by all instances, so the setters raise notifications without
    /// allocating.
    /// </summary>
    private static PropertyChangedEventArgs
      Is_enabledChangedEventArgs = new PropertyChangedEventArgs(nameof(Is_enabled)),
      ProgBarCheckingValueChangedEventArgs = new PropertyChangedEventArgs(nameof(ProgBarCheckingValue)),
      TbCheckUrlChangedEventArgs = new PropertyChangedEventArgs(nameof(TbCheckUrl)),
      ChbCheckPostChangedEventArgs = new PropertyChangedEventArgs(nameof(ChbCheckPost)),
      ChbCheckAnonymChangedEventArgs = new PropertyChangedEventArgs(nameof(ChbCheckAnonym)),
      SelectedProxyChangedEventArgs = new PropertyChangedEventArgs(nameof(SelectedProxy)),
      StLblStatusChangedEventArgs = new PropertyChangedEventArgs(nameof(StLblStatus)),
      Filter_portsChangedEventArgs  = new PropertyChangedEventArgs(nameof(Filter_ports)),
      SelectedFilterPortModeChangedEventArgs = new PropertyChangedEventArgs(nameof(SelectedFilterPortMode)),
      IsChecked_Only_AnonymChangedEventArgs = new PropertyChangedEventArgs(nameof(IsChecked_Only_Anonym)),
      IsChecked_BlacklistChangedEventArgs   = new PropertyChangedEventArgs(nameof(IsChecked_Blacklist));
      #endregion

      #region Command
      private DelegateCommand? startCheckCommand;
      /// <summary>
      /// The command is created on first read and the same instance is returned afterwards. No
      /// can-execute predicate is given, so the command itself always reports that it can execute.
      /// </summary>
      public DelegateCommand StartCheckCommand =>
      startCheckCommand ?? (startCheckCommand = new DelegateCommand(StartCheck));
    

private DelegateCommand? stopCheckCommand;
public DelegateCommand StopCheckCommand =>
  stopCheckCommand ?? (stopCheckCommand = new DelegateCommand(StopCheck));


private DelegateCommand? loadProxyFileCommand;
public DelegateCommand LoadProxyFileCommand =>
  loadProxyFileCommand ?? (loadProxyFileCommand = new DelegateCommand(LoadProxyFile));


private DelegateCommand? delete_all_proxyCommand;
public DelegateCommand Delete_all_proxyCommand =>
  delete_all_proxyCommand ?? (delete_all_proxyCommand = new DelegateCommand(Delete_all_proxy));


private DelegateCommand? add_sourceCommand;
public DelegateCommand Add_sourceCommand =>
  add_sourceCommand ?? (add_sourceCommand = new DelegateCommand(Add_source));


private DelegateCommand? delete_source_selectedCommand;
public DelegateCommand Delete_source_selectedCommand =>
  delete_source_selectedCommand ?? (delete_source_selectedCommand = new DelegateCommand(Delete_source_selected));


private DelegateCommand? delete_all_sourcesCommand;
public DelegateCommand Delete_all_sourcesCommand =>
  delete_all_sourcesCommand ?? (delete_all_sourcesCommand = new DelegateCommand(Delete_all_sources));

    #endregion





    //-------------------------------------------- fields ---------------------------------------------------------------
    private Plgn_ProxyChecker_Object _plugin;
    /// <summary>
    /// Holds the port rules that is_proxy_valid_by_filters tests against; update_filtered_proxy
    /// refreshes it from Filter_ports.
    /// </summary>
    private readonly port_filter _portFilter = new port_filter();
    /// <summary>
    /// Mirrors every proxy in ProxiesData in arrival order, while _filteredProxy holds the subset
    /// that passes the current filters.
    /// </summary>
    private readonly ObservableCollection<IXWebProxy> _extData = new ObservableCollection<IXWebProxy>();
    private readonly ObservableCollection<IXWebProxy> _filteredProxy = new ObservableCollection<IXWebProxy>();
    private readonly ObservableCollection<IProxiesSource> _extDataSource = new ObservableCollection<IProxiesSource>();
  }
}
