/*
 * Dialog that shows one message's fields, with previous and next buttons that step through a copy
 * of the owning Configurator form's message collection. A caller first calls FillTheForm, then
 * GetCurrentMessageObjectList to set the current item and copy the collection. Navigation finds
 * the current item with IndexOf and wraps past either end only if the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Configurator
{
    public partial class DetailView : Form
    {
        /// <summary>
        /// cf must be a Configurator form, since GetCurrentMessageObjectList casts it to read its
        /// collection.
        /// </summary>
        public DetailView(Form cf)
        {
            InitializeComponent();
            CurrentListCollection = new List<MessageObject>();
            ConfiguratorForm = cf;
        }

        #region Event Handlers

        private void DetailViewClose_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// A null message leaves every field as it was.
        /// </summary>
        internal void FillTheForm(MessageObject mo)
        {
            if (mo != null)
            {
                lblDate.Text = mo.Time.ToShortDateString();
                lblTime.Text = mo.Time.ToLongTimeString();
                lblProductName.Text = mo.ProductName;
                lblFeatureName.Text = mo.FeatureName;
                lblUserName.Text = mo.UserName;
                lblAction.Text = mo.Action;
                lblShortMessage.Text = mo.ShortMessage;
                txtMessage.Text = mo.LongMessage;
            }            
            
        }


        /// <summary>
        /// Items are appended, so a second call adds the whole collection again. If mo is not in
        /// that collection, navigation sees its position as -1.
        /// </summary>
        internal void GetCurrentMessageObjectList(MessageObject mo)
        {
            if (mo != null)
            {
                CurrentMessageObject = mo;
                Configurator configuratorForm = ConfiguratorForm as Configurator;
              foreach (MessageObject item in configuratorForm.m_MessageObjectCollection)
              {
                  CurrentListCollection.Add(item);
              }
           }
        }

       
        /// <summary>
        /// With 3 items, index 1 moves to item 2. Index 2 prompts: Yes shows item 0, No shows item
        /// 2 again. A current item missing from the list (-1) moves to item 0.
        /// </summary>
        private void DetailViewNext_Click(object sender, EventArgs e)
        {
       
            if (CurrentListCollection.Count != 0)
            {
                int index = CurrentListCollection.IndexOf(CurrentMessageObject);
               if (index >= CurrentListCollection.Count - 1 && index != -1)
               {
                   string Lan_endofmessagelist = Program.resourceManager.GetMessage("endofmessagelist");
                   DialogResult dresult = MessageBox.Show(Lan_endofmessagelist, caption,
                                                               MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                   if (dresult == DialogResult.Yes)
                        {
                            index = 0;
                        }
               }
               else index = index + 1;

               CurrentMessageObject = CurrentListCollection[index];
               FillTheForm(CurrentMessageObject);

            }
            
        }

        /// <summary>
        /// Mirrors the next button. With 3 items, index 2 moves to item 1. Index 0 prompts: Yes
        /// shows item 2, No stays on item 0. Index -1 moves to the last item.
        /// </summary>
        private void DetailViewPrevious_Click(object sender, EventArgs e)
        {
            if (CurrentListCollection.Count != 0)
            {
                int index = CurrentListCollection.IndexOf(CurrentMessageObject);
                if (index == 0 && index != -1)
                {
                    string Lan_beginningofmessagelist = Program.resourceManager.GetMessage("beginningofmessagelist");
                    DialogResult dresult = MessageBox.Show(Lan_beginningofmessagelist, caption,
                                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (dresult == DialogResult.Yes)
                    {
                        index = CurrentListCollection.Count - 1;
                    }
                }
                else
                {
                    index = index == -1 ? CurrentListCollection.Count - 1 : index - 1;
                }

                CurrentMessageObject = CurrentListCollection[index];
                FillTheForm(CurrentMessageObject);
            }
        }


    }
}
