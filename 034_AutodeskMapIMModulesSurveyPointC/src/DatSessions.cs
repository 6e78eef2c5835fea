using System;
using System.Collections.Generic;
using System.Diagnostics;

using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Util;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>
    /// A collection of session objects.
    /// </summary>
    [DebuggerDisplay("{this.GetType().FullName}, Count: {this.Count}")]
    internal class DatSessions : DictionaryCollectionBase<long, DatSession>
    {
        /// <summary>
        /// Owning project; every session added is bound to it in OnValidate, and Validate posts its
        /// warnings and notices to it.
        /// </summary>
        private ProProject project;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:Autodesk.Map.IM.Modules.Survey.PointCalculation.DatSessions">DatSessions</see> class.
        /// </summary>
        /// <param name="parentProject">The parent project.</param>
        internal DatSessions(ProProject parentProject)
        {
            // A null project is rejected here because OnValidate would otherwise assign null to
            // sessions and could never detect a session from another project.
            project = parentProject ?? throw new ArgumentNullException("parentProject");
        }

        #region Internal Methods
        /// <summary>
        /// Save the current DatSessions in the database regardless of its dirty bit.
        /// </summary>
        /// <param name="connection">An opened tbConnection</param>
        internal void Save(TBConnection connection)
        {
            // Every session is saved in enumeration order; an exception from one session's Save
            // stops the loop, so later sessions stay unsaved.
            foreach (DatSession ds in Values)
            {
                ds.Save(connection);
            }
        }

        /// <summary>
        /// Validate that all data of every <see cref="DatSession"/> object is specified.
        /// </summary>
        /// <returns>True if all objects are valid.</returns>
        internal bool Validate()
        {
            // Stays true unless a session with measures fails its own Validate; sessions without
            // measures and the parameter corrections below never make it false.
            bool retVal = true;

            // Collect all sessions without any measures...
            List<DatSession> sessionsWithoutMeasures = new List<DatSession>();

            // these bool are used to check if there is no session having delta E, delta N, ... or scale in the generation process
            bool usedDeltaE = false;
            // Each flag records whether the chain of sessions so far holds a "new" value for that
            // parameter, so a later "same as previous" session has something to reuse.
            bool usedDeltaN = false;
            bool usedRot1 = false;
            bool usedRot2 = false;
            bool usedScaleE = false;
            bool usedScaleN = false;
            bool usedDeltaH = false;
            bool usedRotE = false;
            bool usedRotN = false;

            // Order matters: the flags carry state from one session to the next, so "previous"
            // means the session visited before in Values, not by ID or date.
            foreach (DatSession session in Values)
            {
                // Sessions without measures are only collected here, not removed, because removing
                // from the dictionary while enumerating Values would break the loop.
                if (session.Measures.Count == 0)
                {
                    sessionsWithoutMeasures.Add(session);
                }
                else
                {
                    // Only sessions with measures are validated; empty ones are dropped later
                    // without being checked.
                    if (!session.Validate())
                        retVal = false;

                    // Only GPS and digitalisation sessions take part in the parameter chain; other
                    // session types leave all flags as they were, so a terrestrial session between
                    // two GPS sessions does not break the chain.
                    if (session.IsGpsSession
                        || session.IsDigitalisationSession)
                    {
                        // if a generation of compensation parameter is indicated... we check if there is at least one 
                        // "new" session (usedDeltaE becomes true). Then , for the next session, if the IsParameterSameAsPrevious 
                        // option is checked and there is one in the previous session, we put the new decision to true, 
                        // otherwise to false. For the option "use if missing", it's the same process (following the process of the MP).
                        if (session.IsDeltaEUsed)
                        {
                            // A "new" value starts or restarts the chain, so any following "same
                            // as previous" session is accepted.
                            if (session.IsDeltaENew)
                            {
                                usedDeltaE = true;
                            }
                            else if (session.IsDeltaESameAsPrevious && !usedDeltaE)
                            {
                                // No earlier session supplies delta E, so this session is switched
                                // to computing its own value and the user is warned; it then
                                // serves as the previous one for the next session.
                                session.UseDeltaE = SessionTransCalcPara.New;
                                usedDeltaE = true;
                                // add the BIG warning here... inform the end user that we do the check again (there is not "previous" session for this one)
                                CalculationMessage message = new CalculationMessage(
                                                MessageLevel.Warning,
                                                Resources.Error_Compensation_no_previous_session_for_DeltaE);
                                // Links the warning to this session so the user can find which one
                                // was changed.
                                message.InsertElements(session.ID, ElementType.Session);
                                project.InsertMessage(message);
                            }
                        }
                        else
                            usedDeltaE = false;

                        
                        // Same rule as for delta E: a session that does not use delta N resets the
                        // chain, so a later "same as previous" is turned into "new".
                        if (session.IsDeltaNUsed)
                        {
                            if (session.IsDeltaNNew)
                            {
                                usedDeltaN = true;
                            }
                            else if (session.IsDeltaNSameAsPrevious && !usedDeltaN)
                            {
                                // No usable previous delta N, so this session gets its own and the
                                // user is warned.
                                session.UseDeltaN = SessionTransCalcPara.New;
                                usedDeltaN = true;
                                // add the BIG warning here... inform the end user that we do the check again (there is not "previous" session for this one)
                                CalculationMessage message = new CalculationMessage(
                                                MessageLevel.Warning,
                                                Resources.Error_Compensation_no_previous_session_for_DeltaN);
                                message.InsertElements(session.ID, ElementType.Session);
                                project.InsertMessage(message);
                            }
                        }
                        else
                            usedDeltaN = false;

                        // Same chaining rule for the first rotation.
                        if (session.IsRot1Used)
                        {
                            if (session.IsRot1New)
                            {
                                usedRot1 = true;
                            }
                            else if (session.IsRot1SameAsPrevious && !usedRot1)
                            {
                                // No usable previous first rotation, so this session computes its
                                // own and the user is warned.
                                session.UseRot1 = SessionTransCalcPara.New;
                                usedRot1 = true;
                                // add the BIG warning here... inform the end user that we do the check again (there is not "previous" session for this one)
                                CalculationMessage message = new CalculationMessage(
                                                MessageLevel.Warning,
                                                Resources.Error_Compensation_no_previous_session_for_Rot1);
                                message.InsertElements(session.ID, ElementType.Session);
                                project.InsertMessage(message);
                            }
                        }
                        else
                            usedRot1 = false;

                        // Same chaining rule for the second rotation.
                        if (session.IsRot2Used)
                        {
                            if (session.IsRot2New)
                            {
                                usedRot2 = true;
                            }
                            else if (session.IsRot2SameAsPrevious && !usedRot2)
                            {
                                // No usable previous second rotation, so this session computes its
                                // own and the user is warned.
                                session.UseRot2 = SessionTransCalcPara.New;
                                usedRot2 = true;
                                // add the BIG warning here... inform the end user that we do the check again (there is not "previous" session for this one)
                                CalculationMessage message = new CalculationMessage(
                                                MessageLevel.Warning,
                                                Resources.Error_Compensation_no_previous_session_for_Rot2);
                                message.InsertElements(session.ID, ElementType.Session);
                                project.InsertMessage(message);
                            }
                        }
                        else
                            usedRot2 = false;

                        // Same chaining rule for the east scale factor.
                        if (session.IsScaleEUsed)
                        {
                            if (session.IsScaleENew)
                            {
                                usedScaleE = true;
                            }
                            else if (session.IsScaleESameAsPrevious && !usedScaleE)
                            {
                                // No usable previous east scale, so this session computes its own
                                // and the user is warned.
                                session.UseScaleE = SessionTransCalcPara.New;
                                usedScaleE = true;
                                // add the BIG warning here... inform the end user that we do the check again (there is not "previous" session for this one)
                                CalculationMessage message = new CalculationMessage(
                                                MessageLevel.Warning,
                                                Resources.Error_Compensation_no_previous_session_for_ScaleE);
                                message.InsertElements(session.ID, ElementType.Session);
                                project.InsertMessage(message);
                            }
                        }
                        else
                            usedScaleE = false;

                        // Same chaining rule for the north scale factor.
                        if (session.IsScaleNUsed)
                        {
                            if (session.IsScaleNNew)
                            {
                                usedScaleN = true;
                            }
                            else if (session.IsScaleNSameAsPrevious && !usedScaleN)
                            {
                                // No usable previous north scale, so this session computes its own
                                // and the user is warned.
                                session.UseScaleN = SessionTransCalcPara.New;
                                usedScaleN = true;
                                // add the BIG warning here... inform the end user that we do the check again (there is not "previous" session for this one)
                                CalculationMessage message = new CalculationMessage(
                                                MessageLevel.Warning,
                                                Resources.Error_Compensation_no_previous_session_for_ScaleN);
                                message.InsertElements(session.ID, ElementType.Session);
                                project.InsertMessage(message);
                            }
                        }
                        else
                            usedScaleN = false;

                        // for the altimetry parameters
                        if (session.IsDeltaHUsed)
                        {
                            // Height parameters are chained separately from the planimetric ones;
                            // each flag is independent, so delta H can restart the chain while
                            // delta E continues it.
                            if (session.IsDeltaHNew)
                            {
                                usedDeltaH = true;
                            }
                            else if (session.IsDeltaHSameAsPrevious && !usedDeltaH)
                            {
                                // No usable previous delta H, so this session computes its own and
                                // the user is warned.
                                session.UseDeltaH = SessionTransCalcPara.New;
                                usedDeltaH = true;
                                // add the BIG warning here... inform the end user that we do the check again (there is not "previous" session for this one)
                                CalculationMessage message = new CalculationMessage(
                                                MessageLevel.Warning,
                                                Resources.Error_Compensation_no_previous_session_for_DeltaH);
                                message.InsertElements(session.ID, ElementType.Session);
                                project.InsertMessage(message);
                            }
                        }
                        else
                            usedDeltaH = false;

                        // Same chaining rule for the altimetric rotation about east.
                        if (session.IsRotEUsed)
                        {
                            if (session.IsRotENew)
                            {
                                usedRotE = true;
                            }
                            else if (session.IsRotESameAsPrevious && !usedRotE)
                            {
                                // No usable previous east rotation, so this session computes its
                                // own and the user is warned.
                                session.UseRotE = SessionTransCalcPara.New;
                                usedRotE = true;
                                // add the BIG warning here... inform the end user that we do the check again (there is not "previous" session for this one)
                                CalculationMessage message = new CalculationMessage(
                                                MessageLevel.Warning,
                                                Resources.Error_Compensation_no_previous_session_for_RotE);
                                message.InsertElements(session.ID, ElementType.Session);
                                project.InsertMessage(message);
                            }
                        }
                        else
                            usedRotE = false;

                        // Same chaining rule for the altimetric rotation about north.
                        if (session.IsRotNUsed)
                        {
                            if (session.IsRotNNew)
                            {
                                usedRotN = true;
                            }
                            else if (session.IsRotNSameAsPrevious && !usedRotN)
                            {
                                // No usable previous north rotation, so this session computes its
                                // own and the user is warned.
                                session.UseRotN = SessionTransCalcPara.New;
                                usedRotN = true;
                                // add the BIG warning here... inform the end user that we do the check again (there is not "previous" session for this one)
                                CalculationMessage message = new CalculationMessage(
                                                MessageLevel.Warning,
                                                Resources.Error_Compensation_no_previous_session_for_RotN);
                                message.InsertElements(session.ID, ElementType.Session);
                                project.InsertMessage(message);
                            }
                        }
                        else
                            usedRotN = false;
                    }
                }
            }

            // ... and try to delete them, so the validation process will not fail because of them.
            if (sessionsWithoutMeasures.Count > 0)
            {
                // Safe to remove now because the loop over Values has finished.
                foreach (DatSession session in sessionsWithoutMeasures)
                {
                    // Fixpoint sessions without measures are removed silently; every other type
                    // gets a notice so the user knows why the session vanished.
                    if (session.Type != DatTypeSession.Fixpoint)
                    {
                        CalculationMessage message = new CalculationMessage(
                            MessageLevel.Notice,
                            Resources.Notice_DatSessions_Remove_session_without_measure);
                        message.InsertElements(session.ID, ElementType.Session);
                        project.InsertMessage(message);
                    }

                    // Removing these does not affect retVal; a project whose sessions are all
                    // empty still validates as true and is left with no sessions.
                    this.Remove(session.ID);
                }
            }

            // True only if every session that has measures passed its own validation.
            return retVal;
        }

        /// <summary>
        /// Get some statistics about the number of sessions and then number of points to compute.
        /// </summary>
        /// <param name="countTerrestrial">The number of points having type Terrestrial.</param>
        /// <param name="doneTerrestrial">The number of points having type Terrestrial and being orientation calculated.</param>
        /// <param name="countTransformation">The number of point having type Transformation.</param>
        /// <param name="doneTransformation">The number of point having type Transformation and being transformation calculated.</param>
        /// <returns>The number of sessions.</returns>
        internal int CountSessions(out int countTerrestrial, out int doneTerrestrial, 
                                   out int countTransformation, out int doneTransformation)
        {
            // Counts every session, including those that match no case below, so the result can
            // exceed countTerrestrial + countTransformation.
            int countSession = 0;

            countTerrestrial = 0;
            doneTerrestrial = 0;
            countTransformation = 0;
            doneTransformation = 0;

            // enumerate over session and gather information: how many sessions of each type, 
            // and how many has been processed already (was orientation calculated)
            foreach (DatSession session in this.Values)
            {
                countSession++;

                // GPS and digitalisation sessions fall through the switch and count only toward
                // the total.
                switch (session.Type)
                {
                    case DatTypeSession.Terrestrial:
                        countTerrestrial++;
                        if (session.IsOrientationCalculated)
                            doneTerrestrial++;
                        break;

                    case DatTypeSession.Transformation:
                        countTransformation++;
                        if (session.IsTransformationCalculated)
                            doneTransformation++;
                        break;

                    // Fixpoint sessions are counted together with transformation sessions, using
                    // the same "transformation calculated" flag.
                    case DatTypeSession.Fixpoint:
                        countTransformation++;
                        if (session.IsTransformationCalculated)
                            doneTransformation++;
                        break;
                }
            }
            return countSession;
        }

        /// <summary>
        /// Get some statistics about the number of sessions and then number of points to compute for altimetric module.
        /// </summary>
        /// <param name="countTerrestrial">The number of points having type Terrestrial or GPS.</param>
        /// <param name="doneTerrestrial">The number of points having type Terrestrial or GPS and being orientation calculated.</param>
        /// <param name="countTransformation">The number of point having type Transformation.</param>
        /// <param name="doneTransformation">The number of point having type Transformation and being transformation calculated.</param>
        /// <returns>The number of sessions.</returns>
        internal int CountAltiSessions(out int countTerrestrial, out int doneTerrestrial,
                                       out int countTransformation, out int doneTransformation)
        {
            int countSession = 0;

            countTerrestrial = 0;
            doneTerrestrial = 0;
            countTransformation = 0;
            doneTransformation = 0;

            // enumerate over session and gather information: how many sessions of each type, 
            // and how many has been processed already (was altimetry calculated)
            foreach (DatSession session in this.Values)
            {
                countSession++;

                // Unlike CountSessions, GPS sessions count with terrestrial here, and completion
                // is measured by heights rather than orientation.
                switch (session.Type)
                {
                    case DatTypeSession.Terrestrial:
                        countTerrestrial++;
                        if (session.IsAllHeightComputed)
                            doneTerrestrial++;
                        break;

                    case DatTypeSession.Transformation:
                        // Transformation and fixpoint sessions count only when an altimetric
                        // transformation is required; otherwise they add only to the session
                        // total.
                        if (session.IsAltimetricTransformationToBeComputed)
                        {
                            countTransformation++;
                            if (session.IsAllHeightComputed)
                                doneTransformation++;
                        }
                        break;

                    case DatTypeSession.Gps:
                        countTerrestrial++;
                        if (session.IsAllHeightComputed)
                            doneTerrestrial++;
                        break;
                    // Same rule as for transformation sessions: counted only if an altimetric
                    // transformation is to be computed.
                    case DatTypeSession.Fixpoint:                    
                        if (session.IsAltimetricTransformationToBeComputed)
                        {
                            countTransformation++;
                            if (session.IsAllHeightComputed)
                                doneTransformation++;
                        }
                        break;
                }
            }
            return countSession;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets the <see cref="DatSession"/> with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The <see cref="DatSession"/> with the specified key.</returns>
        internal DatSession this[long key]
        {
            get
            {
                return base[key];
            }
            set
            {
                base[key] = value;
            }
        }

        /// <summary>
        /// Gets a collection containing the keys of the
        /// <see cref="T:Autodesk.Map.IM.Modules.Survey.PointCalculation.DatSessions">DatSessions</see>.
        /// </summary>
        internal ICollection<long> Keys
        {
            get
            {
                return base.Keys;
            }
        }

        /// <summary>
        /// Gets a collection containing the values of the
        /// <see cref="T:Autodesk.Map.IM.Modules.Survey.PointCalculation.DatSessions">DatSessions</see>.
        /// </summary>
        internal ICollection<DatSession> Values
        {
            get
            {
                return base.Values;
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Adds the specified session object to this
        /// <see cref="T:Autodesk.Map.IM.Modules.Survey.PointCalculation.DatSessions">DatSessions</see>.
        /// </summary>
        /// <param name="session">The session.</param>
        internal void Add(DatSession session)
        {
            if (session == null)
            {
                // Rejected before the ID check, which would otherwise throw
                // NullReferenceException.
                throw new ArgumentNullException("session", "Adding an empty session object into session collection is not allowed.");
            }

            // -1 marks a session that has no ID yet; it cannot be a key, so it is refused.
            if (session.ID == -1)
            {
                throw new DatSessionObjectException();
            }

            // The key is always the session's own ID, so a second session with the same ID fails
            // in the base Add.
            this.Add(session.ID, session);
        }

        /// <summary>
        /// Determines whether this
        /// <see cref="T:Autodesk.Map.IM.Modules.Survey.PointCalculation.DatSessions">DatSessions</see> contains a session with the specified ID.
        /// </summary>
        /// <param name="ID">A session ID to test.</param>
        /// <returns></returns>
        internal bool Contains(long ID)
        {
            return this.ContainsKey(ID);
        }

        /// <summary>
        /// Removes the specified session ID.
        /// </summary>
        /// <param name="ID">The session ID.</param>
        internal void Remove(long ID)
        {
            base.Remove(ID);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// When overridden in a derived class, performs additional custom processes after inserting a new element into the collection.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The session.</param>
        protected override void OnInsertComplete(long key, DatSession value)
        {
            // An invalid session is dropped right after it is inserted, so Add can return without
            // error and still leave no entry for the key.
            if (!value.IsValid)
            {
                base.Remove(key);
            }
        }

        /// <summary>
        /// When overridden in a derived class, performs additional custom processes after setting a value in the collection.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected override void OnSetComplete(long key, DatSession oldValue, DatSession newValue)
        {
            // Reassigning the same instance is kept even if it is invalid; only a different
            // invalid value removes the key, and the old value is lost too.
            if (oldValue != newValue && !newValue.IsValid)
            {
                base.Remove(key);
            }
        }

        /// <summary>
        /// When overridden in a derived class, performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The session.</param>
        protected override void OnValidate(long key, DatSession value)
        {
            // Runs before insert and set, so a null session never reaches the collection.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // A session with no project is bound to this one; a session from another project is
            // refused so it cannot be part of two projects.
            if (value.Project == null)
                value.Project = project;
            else if (value.Project != project)
                throw new ArgumentException(Resources.Ex_Argument_session_not_belong_to_project);
        }

        #endregion
    }
}
