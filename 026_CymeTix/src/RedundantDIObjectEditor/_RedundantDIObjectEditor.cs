/*
 * Exposes the base editor as a COM class under a fixed ProgId and Guid, with an automatic dual
 * class interface, and sets the inherited Dictionary to its own dictionary file when constructed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;


namespace RedundantDIObjectEditor
{
    /// <summary>
    /// Redundant DI Object Editor related methods.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ProgId("ArchestrA.RedundantDIObject.2")]
    [System.Runtime.InteropServices.Guid("D16864C7-628C-418b-B221-D462B2C04A32")]
    public sealed class _RedundantDIObjectEditor : RedundantDIObjectEditor
    {
        private void InitializeComponent()
        {
            this.CaptionPanel.Name = "CaptionPanel";
            this.MainTabControl.Name = "MainTabControl";
            this.Name = "_RedundantDIObjectEditor";
        }

        public _RedundantDIObjectEditor()
            : base()
        {
            // This runs after the base constructor, so it replaces any Dictionary value the base
            // set.
            Dictionary = "ArchestrA:RedundantDIObject2.aaDCT";
        }
    }
}
