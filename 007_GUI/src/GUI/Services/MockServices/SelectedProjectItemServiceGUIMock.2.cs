/*
 * Stands in for the selected-project-item service without keeping any state: SelectedProjectItem
 * always reads as null and any value assigned to it is discarded.
 */
using WellaRia.Entities;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using System;

namespace GUI.Services.MockServices
{
    /// <summary>
    /// GUI-level mock implementation of ISelectedProjectItemService
    /// </summary>
    internal class SelectedProjectItemServiceGUIMock : ISelectedProjectItemService
    {
        public ProjectItemHandle? SelectedProjectItem 
        { 
            get => null;
            set { }
        }

        public event EventHandler<IProjectItem>? SelectedProjectItemChanged;
    }
}
