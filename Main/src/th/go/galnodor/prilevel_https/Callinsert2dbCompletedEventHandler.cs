namespace Main.th.go.galnodor.prilevel_https {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void Callinsert2dbCompletedEventHandler(object sender, Callinsert2dbCompletedEventArgs e);
}
